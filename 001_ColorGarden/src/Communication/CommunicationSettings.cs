/*
 * Serializable data holding two base addresses, three service path strings and a local-proxy flag;
 * nothing here reads or validates them.
 */
using System;

namespace ColorGarden.Communication
{
    [Serializable]
    public class CommunicationSettings
    {
        public string ProdUrlBase;
        public string PreprodUrlBase;
        public string RegistrationService;
        public string LoginService;
        public string UserDataService;
        public bool EnableLocalProxy;
    }
}
