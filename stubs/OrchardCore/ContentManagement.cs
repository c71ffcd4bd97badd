// Stand-in for Orchard Core: content parts and items held in memory, and content definitions whose
// settings are stored as JSON under each settings class name.
using System.Text.Json;
using System.Text.Json.Nodes;
using OrchardCore.ContentManagement.Metadata.Builders;
using OrchardCore.ContentManagement.Metadata.Models;

namespace OrchardCore.ContentManagement
{
    public abstract class ContentPart;

    public sealed class ContentItem
    {
        /// <summary>
        /// Id holds the string key in this stub; Orchard Core's ContentItem keeps that key in
        /// ContentItemId and uses Id for a numeric document id.
        /// </summary>
        public string Id { get; init; } = "";
        public string DisplayText { get; init; } = "";
        public List<ContentPart> Parts { get; set; } = [];
    }
}

namespace OrchardCore.ContentManagement.Metadata.Models
{
    public abstract class ContentDefinition
    {
        public string Name { get; init; } = "";
        public JsonObject Settings { get; set; } = [];

        public T GetSettings<T>() where T : class, new() => Settings[typeof(T).Name].Deserialize<T>() ?? new T();
    }

    public sealed class ContentTypeDefinition : ContentDefinition
    {
        public List<ContentTypePartDefinition> Parts { get; } = [];
    }

    public sealed class ContentPartDefinition : ContentDefinition
    {
        public List<ContentPartFieldDefinition> Fields { get; } = [];
    }

    public sealed class ContentTypePartDefinition : ContentDefinition;

    public sealed class ContentPartFieldDefinition : ContentDefinition;
}

namespace OrchardCore.ContentManagement.Metadata.Builders
{
    /// <summary>
    /// Settings are written to a copy, which reaches the definition only when Build is called.
    /// </summary>
    public class ContentDefinitionBuilder<TDefinition>(TDefinition definition) where TDefinition : ContentDefinition
    {
        private readonly JsonObject _settings = (JsonObject)definition.Settings.DeepClone();

        protected TDefinition Current => definition;

        public void WithSettings<T>(T settings) => _settings[typeof(T).Name] = JsonSerializer.SerializeToNode(settings);

        public void MergeSettings<T>(Action<T> merge) where T : class, new()
        {
            var settings = _settings[typeof(T).Name].Deserialize<T>() ?? new T();
            merge(settings);
            WithSettings(settings);
        }

        /// <summary>
        /// Build here writes the settings into the definition it was given and returns nothing;
        /// Orchard Core's Build returns a new definition instead.
        /// </summary>
        public void Build() => definition.Settings = _settings;
    }

    public sealed class ContentTypeDefinitionBuilder(ContentTypeDefinition definition) : ContentDefinitionBuilder<ContentTypeDefinition>(definition)
    {
        public ContentTypeDefinitionBuilder WithPart(string name)
        {
            // Adds the part to the definition at once, even when a part of that name is already
            // there; Orchard Core's builder updates an existing part of that name and applies
            // parts only through Build.
            Current.Parts.Add(new() { Name = name });
            return this;
        }
    }

    public sealed class ContentPartDefinitionBuilder(ContentPartDefinition definition) : ContentDefinitionBuilder<ContentPartDefinition>(definition)
    {
        public ContentPartDefinitionBuilder WithField(string name)
        {
            Current.Fields.Add(new() { Name = name });
            return this;
        }
    }

    public sealed class ContentTypePartDefinitionBuilder(ContentTypePartDefinition definition) : ContentDefinitionBuilder<ContentTypePartDefinition>(definition);

    public sealed class ContentPartFieldDefinitionBuilder(ContentPartFieldDefinition definition) : ContentDefinitionBuilder<ContentPartFieldDefinition>(definition);
}

namespace OrchardCore.ContentManagement.Metadata
{
    public interface IContentDefinitionManager
    {
        Task AlterTypeDefinitionAsync(string name, Action<ContentTypeDefinitionBuilder> alteration);
        Task AlterPartDefinitionAsync(string name, Action<ContentPartDefinitionBuilder> alteration);
    }

    /// <summary>
    /// Holds every definition in memory for the life of the site; altering a missing one creates it.
    /// </summary>
    public sealed class ContentDefinitionStore : IContentDefinitionManager
    {
        public List<ContentTypeDefinition> Types { get; } = [];
        public List<ContentPartDefinition> Parts { get; } = [];

        public Task AlterTypeDefinitionAsync(string name, Action<ContentTypeDefinitionBuilder> alteration) =>
            Alter(Types, name, definition => new ContentTypeDefinitionBuilder(definition), alteration);

        public Task AlterPartDefinitionAsync(string name, Action<ContentPartDefinitionBuilder> alteration) =>
            Alter(Parts, name, definition => new ContentPartDefinitionBuilder(definition), alteration);

        private static Task Alter<TDefinition, TBuilder>(List<TDefinition> definitions, string name, Func<TDefinition, TBuilder> createBuilder, Action<TBuilder> alteration)
            where TDefinition : ContentDefinition, new()
            where TBuilder : ContentDefinitionBuilder<TDefinition>
        {
            var definition = definitions.Find(definition => definition.Name == name);
            if (definition is null)
            {
                definition = new TDefinition { Name = name };
                definitions.Add(definition);
            }

            var builder = createBuilder(definition);
            alteration(builder);
            builder.Build();
            return Task.CompletedTask;
        }
    }
}

namespace OrchardCore.ContentManagement.Metadata.Settings
{
    public sealed class ContentPartSettings
    {
        public bool Attachable { get; set; }
        public string? Description { get; set; }
    }

    public static class ContentPartDefinitionBuilderExtensions
    {
        public static ContentPartDefinitionBuilder Attachable(this ContentPartDefinitionBuilder builder)
        {
            builder.MergeSettings<ContentPartSettings>(settings => settings.Attachable = true);
            return builder;
        }

        public static ContentPartDefinitionBuilder WithDescription(this ContentPartDefinitionBuilder builder, string description)
        {
            builder.MergeSettings<ContentPartSettings>(settings => settings.Description = description);
            return builder;
        }
    }
}
