// Stand-in for the maker's platform (Enterprise.Notifications.Transformation): template transformation.
using System;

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
            throw new NotImplementedException();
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
    }
}
