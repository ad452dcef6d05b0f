// Stand-in for ABP (Volo.Abp): object mapping on Mapster, blob containers on the file system, and
// settings and features read from configuration.
using Mapster;
using Microsoft.Extensions.Configuration;

namespace Volo.Abp.ObjectMapping
{
    public interface IObjectMapper
    {
        TDestination Map<TSource, TDestination>(TSource source);

        TDestination Map<TSource, TDestination>(TSource source, TDestination destination);
    }

    public class MapsterObjectMapper : IObjectMapper
    {
        public TDestination Map<TSource, TDestination>(TSource source) => source.Adapt<TSource, TDestination>();

        public TDestination Map<TSource, TDestination>(TSource source, TDestination destination) => source.Adapt(destination);
    }
}

namespace Volo.Abp.BlobStoring
{
    public interface IBlobContainer<TContainer>
    {
        Task SaveAsync(string name, byte[] bytes);

        Task<byte[]?> GetAllBytesOrNullAsync(string name);

        Task DeleteAsync(string name);
    }

    /// <summary>Keeps each blob as a file, in a folder per container under BlobStoring:RootPath.</summary>
    public class FileSystemBlobContainer<TContainer>(IConfiguration configuration) : IBlobContainer<TContainer>
    {
        /// <summary>
        /// This overwrites any blob that already has this name, while ABP's SaveAsync throws unless
        /// told to overwrite.
        /// </summary>
        public Task SaveAsync(string name, byte[] bytes) => File.WriteAllBytesAsync(PathOf(name), bytes);

        public async Task<byte[]?> GetAllBytesOrNullAsync(string name)
        {
            var path = PathOf(name);
            return File.Exists(path) ? await File.ReadAllBytesAsync(path) : null;
        }

        public Task DeleteAsync(string name)
        {
            File.Delete(PathOf(name));
            return Task.CompletedTask;
        }

        private string PathOf(string name)
        {
            var folder = Path.Combine(configuration["BlobStoring:RootPath"] ?? "blobs", typeof(TContainer).Name);
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, Path.GetFileName(name));
        }
    }
}

namespace Volo.Abp.Settings
{
    public interface ISettingProvider
    {
        Task<string?> GetOrNullAsync(string name);
    }

    /// <summary>A setting's value is configuration Settings:&lt;name&gt;.</summary>
    public class ConfigurationSettingProvider(IConfiguration configuration) : ISettingProvider
    {
        /// <summary>
        /// A name with no configuration value gives null here, while ABP throws for a setting that
        /// is not defined.
        /// </summary>
        public Task<string?> GetOrNullAsync(string name) => Task.FromResult(configuration[$"Settings:{name}"]);
    }
}

namespace Volo.Abp.Features
{
    public interface IFeatureChecker
    {
        Task<bool> IsEnabledAsync(string name);
    }

    /// <summary>A feature is on where configuration Features:&lt;name&gt; is true.</summary>
    public class ConfigurationFeatureChecker(IConfiguration configuration) : IFeatureChecker
    {
        /// <summary>
        /// A feature missing from configuration reads as off here, while ABP throws for a feature
        /// that is not defined.
        /// </summary>
        public Task<bool> IsEnabledAsync(string name) => Task.FromResult(configuration.GetValue<bool>($"Features:{name}"));
    }
}
