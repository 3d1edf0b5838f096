// Stand-in for the maker's platform (Enterprise.Notifications.Transformation): template transformation (placeholders replaced by their values).
using System;
using System.Collections.Generic;

namespace Enterprise.Notifications.Transformation
{
    public interface ITemplateTransformer
    {
        string Transform(string template, IEntityValueProvider valueProvider);
    }

    public static class TemplateTransformer
    {
        public static ITemplateTransformer CreateTemplateTransformerNotTolerantToErrors()
        {
            return new NotTolerantTemplateTransformer();
        }

        private sealed class NotTolerantTemplateTransformer : ITemplateTransformer
        {
            public string Transform(string template, IEntityValueProvider valueProvider)
            {
                foreach (var placeholder in valueProvider.GetValues())
                {
                    if (!template.Contains(placeholder.Key))
                    {
                        throw new FormatException("The template has no placeholder " + placeholder.Key + ".");
                    }
                    template = template.Replace(placeholder.Key, placeholder.Value);
                }
                return template;
            }
        }
    }

    public sealed class SingleStringEntityValueProvider : IEntityValueProvider
    {
        private readonly string _placeholderName;
        private readonly string _value;

        public SingleStringEntityValueProvider(string placeholderName, string value)
        {
            _placeholderName = placeholderName;
            _value = value;
        }

        public IEnumerable<KeyValuePair<string, string>> GetValues()
        {
            return new[] { new KeyValuePair<string, string>(_placeholderName, _value) };
        }
    }
}
