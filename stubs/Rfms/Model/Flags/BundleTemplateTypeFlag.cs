// Stand-in for the RFMS library (Rfms.Model.Flags): the kind of a product template (BundleTemplateComposite).
namespace Rfms.Model.Flags
{
    public enum BundleTemplateTypeFlag
    {
        Product,
        GenericTemplate,
        Template = GenericTemplate
    }
}
