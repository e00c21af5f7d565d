/*
 * Lets an enum field carry a translation key string, which EnumExtensions.GetTranslationKey reads
 * back.
 */
namespace IxreZo.Core.Attributes
{
	// Attribute class
	[AttributeUsage(AttributeTargets.Field)]
	public class TranslationKeyAttribute : Attribute
	{
		public string Key { get; }

		public TranslationKeyAttribute(string key)
		{
			Key = key;
		}
	}
}
