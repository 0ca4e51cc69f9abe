// Stand-in for the RazorEngine library (no NuGet package serves it here). It does only what the
// project's templates need: drop the "@model" directive line and replace each "@Model.Name" with the
// model's property value, HTML-encoded as Razor writes it.
using System.Text.RegularExpressions;

namespace RazorEngine
{
    public static class Razor
    {
        private static readonly Regex ModelDirective = new Regex(@"^\s*@model[^\r\n]*(\r?\n)?", RegexOptions.Multiline);
        private static readonly Regex ModelMember = new Regex(@"@Model\.(\w+)");

        public static string Parse(string template, object model)
        {
            var body = ModelDirective.Replace(template, string.Empty);
            return ModelMember.Replace(body, match =>
            {
                var property = model?.GetType().GetProperty(match.Groups[1].Value);
                return property == null ? match.Value : System.Net.WebUtility.HtmlEncode(property.GetValue(model)?.ToString() ?? string.Empty);
            });
        }
    }
}
