/*
 * Exposes an XML Schema that allows a single BackupObject element with base64Binary content.
 */
namespace BackupServices.ClientFacade.Properties
{
    public class BackupSetupResources
    {
        public static string PayloadSchema => "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"BackupObject\" type=\"xs:base64Binary\"/></xs:schema>";
    }
}
