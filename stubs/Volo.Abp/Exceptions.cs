// Stand-in for ABP (Volo.Abp): the exceptions the services throw and the host turns into answers.
namespace Volo.Abp
{
    /// <summary>A message meant for the user; the host answers it with 403.</summary>
    public class UserFriendlyException(string message) : Exception(message);
}

namespace Volo.Abp.Domain.Entities
{
    /// <summary>No entity of that type has that id, or matches the query; the host answers it with 404.</summary>
    public class EntityNotFoundException(Type entityType, object? id = null)
        : Exception(id == null ? $"No entity {entityType.Name} was found." : $"Entity {entityType.Name} with id {id} was not found.");
}

namespace Volo.Abp.DependencyInjection
{
    /// <summary>Marks a class registered as transient (Program.cs registers it).</summary>
    public interface ITransientDependency;
}
