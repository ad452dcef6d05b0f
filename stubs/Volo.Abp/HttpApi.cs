// Stand-in for ABP's auto API controllers: every public method of an IApplicationService class is an
// endpoint under api/app/<service name less AppService, kebab-case>. The verb comes from the method's
// name (Get… GET, Create… POST, Update… PUT, Delete… DELETE, else POST); the path segment is the rest of
// the name less Async, kebab-case, none when nothing or only "List" remains; a parameter named id stands
// in the path before it. Complex parameters of POST and PUT come from the JSON body, all else from the
// query string. Each call's changes are saved when it ends; exceptions answer {"error":{"message":…}}.
using System.ComponentModel;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ActionConstraints;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Entities;

namespace Volo.Abp.AspNetCore.Mvc;

public static class AbpHttpApiServiceCollectionExtensions
{
    /// <summary>Serves the application services and the MVC controllers of the entry assembly.</summary>
    public static IMvcBuilder AddAbpHttpApi(this IServiceCollection services)
    {
        services.AddHttpContextAccessor();
        return services
            .AddControllers(options =>
            {
                options.Conventions.Add(new AppServiceConvention());
                options.Filters.Add<AppServiceCallFilter>();
                options.Filters.Add<ErrorAnswerFilter>();
            })
            .ConfigureApplicationPartManager(manager => manager.FeatureProviders.Add(new AppServiceControllerFeatureProvider()));
    }
}

public class AppServiceControllerFeatureProvider : ControllerFeatureProvider
{
    protected override bool IsController(TypeInfo type)
        => type.IsClass && type.IsPublic && !type.IsAbstract && !type.ContainsGenericParameters
           && typeof(IApplicationService).IsAssignableFrom(type);
}

public class AppServiceConvention : IApplicationModelConvention
{
    private static readonly (string Prefix, string Verb)[] Verbs = [("Get", "GET"), ("Create", "POST"), ("Update", "PUT"), ("Delete", "DELETE")];

    public void Apply(ApplicationModel application)
    {
        foreach (var controller in application.Controllers.Where(c => typeof(IApplicationService).IsAssignableFrom(c.ControllerType)))
        {
            var root = "api/app/" + KebabCase(Regex.Replace(controller.ControllerType.Name, "AppService$", ""));
            foreach (var action in controller.Actions)
            {
                var name = action.ActionMethod.Name;
                var (prefix, verb) = Verbs.FirstOrDefault(v => name.StartsWith(v.Prefix), (Prefix: "", Verb: "POST"));
                var segment = Regex.Replace(name[prefix.Length..], "Async$", "");
                var template = root;
                if (action.Parameters.Any(p => p.ParameterName == "id"))
                {
                    template += "/{id}";
                }
                if (segment != "" && segment != "List")
                {
                    template += "/" + KebabCase(segment);
                }
                //the action's one selector carries its attributes ([Authorize], [AllowAnonymous]) as endpoint metadata
                var selector = action.Selectors.Single();
                selector.AttributeRouteModel = new AttributeRouteModel(new RouteAttribute(template));
                selector.ActionConstraints.Add(new HttpMethodActionConstraint([verb]));
                foreach (var parameter in action.Parameters)
                {
                    var simple = TypeDescriptor.GetConverter(parameter.ParameterType).CanConvertFrom(typeof(string));
                    parameter.BindingInfo = new BindingInfo
                    {
                        BindingSource = parameter.ParameterName == "id" ? BindingSource.Path
                            : !simple && verb is "POST" or "PUT" ? BindingSource.Body
                            : BindingSource.Query
                    };
                }
            }
        }
    }

    private static string KebabCase(string name) => Regex.Replace(name, "(?<!^)([A-Z])", "-$1").ToLowerInvariant();
}

/// <summary>Hands the service the request's services, and saves what the call changed once it succeeds.</summary>
public class AppServiceCallFilter : IAsyncActionFilter
{
    public async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
    {
        if (context.Controller is not ApplicationService service)
        {
            await next();
            return;
        }
        service.LazyServiceProvider = context.HttpContext.RequestServices;
        var executed = await next();
        if (executed.Exception == null)
        {
            await context.HttpContext.RequestServices.GetRequiredService<DbContext>().SaveChangesAsync();
        }
    }
}

/// <summary>Answers exceptions as ABP's host does: 401/403 for a refused permission, 404 for a missing entity,
/// 403 for a UserFriendlyException, else 500.</summary>
public class ErrorAnswerFilter : IExceptionFilter
{
    public void OnException(ExceptionContext context)
    {
        var status = context.Exception switch
        {
            UnauthorizedAccessException => context.HttpContext.User.Identity?.IsAuthenticated == true ? 403 : 401,
            EntityNotFoundException => 404,
            UserFriendlyException => 403,
            _ => 500
        };
        context.Result = new ObjectResult(new { error = new { message = context.Exception.Message } }) { StatusCode = status };
        context.ExceptionHandled = true;
    }
}
