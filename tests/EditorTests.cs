using System.Net;
using System.Text.Json.Nodes;
using OrchardCore.ContentManagement.Metadata;
using OrchardCore.ContentManagement.Metadata.Models;
using ZenriTra.OrchardCore.ContentStudio.Core.Models;

namespace ZenriTra.OrchardCore.ContentStudio.Core.Tests;

public sealed class EditorTests
{
    private const string MenuUrl = "/Admin/Item/main-menu";
    /// <summary>
    /// The driver class name is the prefix and EditorModel is the bound view model property, so
    /// this name must change if either is renamed.
    /// </summary>
    private const string MenuField = "ContentStudioMenuPartDisplayDriver.EditorModel";
    private const string TaxonomyUrl = "/Admin/Item/categories";
    private const string TaxonomyField = "ContentStudioTaxonomyPartDisplayDriver.EditorModel";
    private const string TypeUrl = "/Admin/Type/Article";
    /// <summary>
    /// Used both as the field prefix when posting and as a marker in the page showing whether the
    /// AI editor was rendered.
    /// </summary>
    private const string TypeAI = "ContentStudioAITypeSettingsDisplayDriver";

    [Fact]
    public async Task MenuEditorShowsTheStoredModelAndSavesAValidOnePrettyPrinted()
    {
        using var site = new Site();
        // The stored default model contains "maxDepth": 1, and Razor HTML-encodes its quotes in
        // the page, hence the &quot; entities.
        Assert.Contains("&quot;maxDepth&quot;: 1", await site.CreateClient().GetStringAsync(MenuUrl));

        var response = await site.PostAsync(MenuUrl, (MenuField, """{"maxDepth":3,"allowedItemTypes":["Link"]}"""));

        // A redirect means every driver's update ran without a model error, so the edited copies
        // replaced the stored parts.
        Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
        // The compact posted JSON comes back indented by two spaces with \n line ends, so the
        // saved text differs from the posted text.
        Assert.Equal("{\n  \"maxDepth\": 3,\n  \"allowedItemTypes\": [\n    \"Link\"\n  ]\n}", Part<ContentStudioMenuPart>(site).EditorModel);
    }

    /// <summary>
    /// The cases cover a non-object root, a string maxDepth, a maxDepth above 10, an empty string
    /// and a number inside the type arrays, truncated JSON, and an empty field. The empty field
    /// stays an empty string rather than null because of the view model's DisplayFormat.
    /// </summary>
    [Theory]
    [InlineData("[1]", "The Content Studio menu model must be a JSON object.")]
    [InlineData("""{"maxDepth":"3"}""", "The maxDepth value must be a whole number between 1 and 10.")]
    [InlineData("""{"maxDepth":11}""", "The maxDepth value must be a whole number between 1 and 10.")]
    [InlineData("""{"allowedItemTypes":[""]}""", "The allowedItemTypes value must be an array of non-empty strings.")]
    [InlineData("""{"allowedContentTypes":[1]}""", "The allowedContentTypes value must be an array of non-empty strings.")]
    [InlineData("{", "The Content Studio menu model is invalid JSON: ")]
    [InlineData("", "The Content Studio menu model is invalid JSON: ")]
    public async Task MenuEditorRefusesABadModelAndKeepsTheStoredOne(string model, string message)
    {
        using var site = new Site();

        var response = await site.PostAsync(MenuUrl, (MenuField, model));

        Assert.Contains(message, await response.Content.ReadAsStringAsync());
        // The stored part keeps its default because a refused post never calls save, and the
        // driver changed only a copy of the part.
        Assert.Equal(ContentStudioMenuPart.DefaultEditorModel, Part<ContentStudioMenuPart>(site).EditorModel);
    }

    [Fact]
    public async Task TaxonomyEditorSavesAValidModelPrettyPrinted()
    {
        using var site = new Site();

        var response = await site.PostAsync(TaxonomyUrl, (TaxonomyField, """{"maxDepth":4}"""));

        Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
        // The same indenting as the menu editor: {"maxDepth":4} is saved on three lines.
        Assert.Equal("{\n  \"maxDepth\": 4\n}", Part<ContentStudioTaxonomyPart>(site).EditorModel);
    }

    /// <summary>
    /// Two cases here: a type error on maxDepth and an empty field, whose message names the
    /// taxonomy model.
    /// </summary>
    [Theory]
    [InlineData("""{"maxDepth":"3"}""", "The maxDepth value must be a whole number between 1 and 10.")]
    [InlineData("", "The Content Studio taxonomy model is invalid JSON: ")]
    public async Task TaxonomyEditorRefusesABadModelAndKeepsTheStoredOne(string model, string message)
    {
        using var site = new Site();

        var response = await site.PostAsync(TaxonomyUrl, (TaxonomyField, model));

        Assert.Contains(message, await response.Content.ReadAsStringAsync());
        Assert.Equal(ContentStudioTaxonomyPart.DefaultEditorModel, Part<ContentStudioTaxonomyPart>(site).EditorModel);
    }

    [Fact]
    public async Task PartSettingsEditorOnTheTypesContentStudioPartSavesAnObjectAndRefusesAnArray()
    {
        using var site = new Site();
        const string url = "/Admin/TypePart/Article/ContentStudioPart";
        const string field = "ContentStudioPartSettingsDisplayDriver.EditorModel";
        // A function rather than a value, so each call reads the settings again after Build has
        // replaced the definition's Settings object.
        var settings = () => site.Definitions.Types.Single().Parts.Single(part => part.Name == nameof(ContentStudioPart)).GetSettings<ContentStudioPartSettings>();
        // On the Article part of the type the settings driver renders nothing, so its field name
        // must be missing from that page.
        Assert.DoesNotContain(field, await site.CreateClient().GetStringAsync("/Admin/TypePart/Article/Article"));

        var refused = await site.PostAsync(url, (field, "[]"));
        Assert.Contains("The Content Studio editor model must be a JSON object.", await refused.Content.ReadAsStringAsync());
        var empty = await site.PostAsync(url, (field, ""));
        Assert.Contains("The Content Studio editor model is invalid JSON: ", await empty.Content.ReadAsStringAsync());
        // After both refusals the settings still equal a new ContentStudioPartSettings, proving
        // neither post reached Build.
        Assert.Equal(new ContentStudioPartSettings().EditorModel, settings().EditorModel);

        Assert.Equal(HttpStatusCode.Redirect, (await site.PostAsync(url, (field, """{"version":2}"""))).StatusCode);
        // The saved object is re-indented the same way as the part editors' models.
        Assert.Equal("{\n  \"version\": 2\n}", settings().EditorModel);
    }

    /// <summary>
    /// Each row names the editor page, the prefix of that level's AI driver, and a selector for the
    /// one definition that should receive the settings. Parts[0] of the type is the Article part,
    /// because Program adds it before ContentStudioPart.
    /// </summary>
    public static TheoryData<string, string, Func<ContentDefinitionStore, ContentDefinition>> AILevels => new()
    {
        { TypeUrl, TypeAI, store => store.Types.Single() },
        { "/Admin/Part/Article", "ContentStudioAIPartSettingsDisplayDriver", store => store.Parts.Single(part => part.Name == "Article") },
        { "/Admin/TypePart/Article/Article", "ContentStudioAITypePartSettingsDisplayDriver", store => store.Types.Single().Parts[0] },
        { "/Admin/Field/Article/Subtitle", "ContentStudioAIFieldSettingsDisplayDriver", store => store.Parts.Single(part => part.Name == "Article").Fields[0] },
    };

    [Theory]
    [MemberData(nameof(AILevels))]
    public async Task AIGuidanceIsShownAndSavedAtItsOwnLevel(string url, string prefix, Func<ContentDefinitionStore, ContentDefinition> definition)
    {
        using var site = new Site();

        var response = await site.PostAsync(url,
            ($"{prefix}.Description", "Purpose text"), ($"{prefix}.UseWhen", "Use text"), ($"{prefix}.AvoidWhen", "Avoid text"), ($"{prefix}.Instructions", "Guidance text"));

        Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
        var saved = definition(site.Definitions).GetSettings<ContentStudioAISettings>();
        // Enabled is expected to be true although it is not posted, so the form's default for it
        // must be true.
        Assert.Equal(("Purpose text", "Use text", "Avoid text", "Guidance text", true), (saved.Description, saved.UseWhen, saved.AvoidWhen, saved.Instructions, saved.Enabled));
        // Exactly one definition in the whole store carries the AI settings key, so a save at one
        // level writes nothing to the other three.
        Assert.Single(AllDefinitions(site.Definitions), stored => stored.Settings.ContainsKey(nameof(ContentStudioAISettings)));
        // A later GET shows the saved Instructions text closing a textarea, proving the editor
        // reads back what it stored.
        Assert.Contains("Guidance text</textarea>", await site.CreateClient().GetStringAsync(url));
    }

    [Fact]
    public async Task AIGuidanceKeepsStoredKeysTheFormDoesNotShowAndSavesAClearedCheckbox()
    {
        using var site = new Site();
        var type = site.Definitions.Types.Single();
        // Seeds a Tone key that the form has no field for, to check that a save does not drop it.
        type.Settings[nameof(ContentStudioAISettings)] = JsonNode.Parse("""{"Enabled":true,"Tone":"formal"}""");

        // Posts only the Enabled field, set to false, which is the value a cleared checkbox sends
        // when paired with a hidden field.
        await site.PostAsync(TypeUrl, ($"{TypeAI}.Enabled", "false"));

        var saved = type.GetSettings<ContentStudioAISettings>();
        Assert.False(saved.Enabled);
        // The unknown key survives in AdditionalSettings, so saving merges into the stored object
        // instead of replacing it with only the form's values.
        Assert.Equal("formal", saved.AdditionalSettings["Tone"].GetString());
    }

    [Fact]
    public async Task AIGuidanceRefusesATooLongTextAndSavesNothing()
    {
        using var site = new Site();

        // 2001 characters is one over the 2000-character limit that the message names.
        var response = await site.PostAsync(TypeUrl, ($"{TypeAI}.Description", new string('x', 2001)));

        Assert.Contains("The field Description must be a string with a maximum length of 2000.", await response.Content.ReadAsStringAsync());
        // Settings stays empty, so one invalid field stops the whole save, including the Enabled
        // flag.
        Assert.Empty(site.Definitions.Types.Single().Settings);
    }

    [Fact]
    public async Task AIGuidanceIsHiddenFromAndRefusedToAnEditor()
    {
        using var site = new Site();
        Assert.DoesNotContain(TypeAI, await site.CreateClient().GetStringAsync($"{TypeUrl}?role=Editor"));

        await site.PostAsync($"{TypeUrl}?role=Editor", ($"{TypeAI}.Description", "Purpose text"));

        // A post from an Editor changes nothing, so the update path checks the permission too, not
        // only the page that shows the form.
        Assert.Empty(site.Definitions.Types.Single().Settings);
    }

    /// <summary>
    /// Single throws unless exactly one part of that type exists across all seeded items, so a
    /// second seeded item with the same part would break these tests.
    /// </summary>
    private static TPart Part<TPart>(Site site) => site.Items.SelectMany(item => item.Parts).OfType<TPart>().Single();

    /// <summary>
    /// Gathers types, the type parts of each type, parts, and the fields of each part, so that
    /// every place AI settings can be stored is searched.
    /// </summary>
    private static IEnumerable<ContentDefinition> AllDefinitions(ContentDefinitionStore store) =>
        store.Types.Concat<ContentDefinition>(store.Types.SelectMany(type => type.Parts)).Concat(store.Parts).Concat(store.Parts.SelectMany(part => part.Fields));
}
