/*
 * Holds the AI guidance settings: an Enabled flag, on by default, and four text fields that
 * StringLength validation limits to 2000 or 4000 characters. Enabled is always written to JSON.
 * JSON properties with no matching member are kept in AdditionalSettings, so they survive a round
 * trip.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ZenriTra.OrchardCore.ContentStudio.Core.Models;

public sealed class ContentStudioAISettings
{
    [JsonIgnore(Condition = JsonIgnoreCondition.Never)]
    public bool Enabled { get; set; } = true;

    [StringLength(2000)]
    public string? Description { get; set; }

    [StringLength(4000)]
    public string? Instructions { get; set; }

    [StringLength(2000)]
    public string? UseWhen { get; set; }

    [StringLength(2000)]
    public string? AvoidWhen { get; set; }

    [JsonExtensionData]
    public Dictionary<string, JsonElement> AdditionalSettings { get; init; } = [];
}
