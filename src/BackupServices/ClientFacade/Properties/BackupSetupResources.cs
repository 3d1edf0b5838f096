using System;

namespace BackupServices.ClientFacade.Properties
{
    public class BackupSetupResources
    {
        public static string PayloadSchema => throw new NotImplementedException();
    }
}
