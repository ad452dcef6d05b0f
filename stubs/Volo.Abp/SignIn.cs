// Stand-in for ABP's sign-in server, which is not rebuilt: a request that carries
// "Authorization: Bearer <Auth:AdminToken>" is the signed-in administrator, who holds every permission;
// any other request is anonymous and holds none.
using System.Security.Claims;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Volo.Abp.AspNetCore.Authentication;

public static class AdminTokenServiceCollectionExtensions
{
    public static IServiceCollection AddAdminTokenSignIn(this IServiceCollection services)
    {
        services.AddAuthentication(AdminTokenHandler.SchemeName)
            .AddScheme<AuthenticationSchemeOptions, AdminTokenHandler>(AdminTokenHandler.SchemeName, null);
        services.AddAuthorization();
        return services.AddSingleton<IAuthorizationPolicyProvider, PermissionPolicyProvider>();
    }
}

public class AdminTokenHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder, IConfiguration configuration)
    : AuthenticationHandler<AuthenticationSchemeOptions>(options, logger, encoder)
{
    public const string SchemeName = "Bearer";

    protected override Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        var token = configuration["Auth:AdminToken"];
        // The header must match exactly, including the case of "Bearer", while ASP.NET Core's JWT
        // bearer handler accepts the scheme in any case.
        if (string.IsNullOrEmpty(token) || Request.Headers.Authorization != $"Bearer {token}")
        {
            return Task.FromResult(AuthenticateResult.NoResult());
        }
        var principal = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.Name, "admin")], SchemeName));
        return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(principal, SchemeName)));
    }

    /// <summary>
    /// The base handler answers 401 with an empty body, and this override adds a JSON error
    /// message.
    /// </summary>
    protected override Task HandleChallengeAsync(AuthenticationProperties properties)
    {
        Response.StatusCode = StatusCodes.Status401Unauthorized;
        return Response.WriteAsJsonAsync(new { error = new { message = "Authorization failed: sign in first." } });
    }
}

/// <summary>Every permission name is a policy that the signed-in administrator meets.</summary>
public class PermissionPolicyProvider(IOptions<AuthorizationOptions> options) : DefaultAuthorizationPolicyProvider(options)
{
    public override async Task<AuthorizationPolicy?> GetPolicyAsync(string policyName)
        => await base.GetPolicyAsync(policyName) ?? new AuthorizationPolicyBuilder().RequireAuthenticatedUser().Build();
}
