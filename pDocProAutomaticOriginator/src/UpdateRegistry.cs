/*
 * Reads the AuthenticationID value from a fixed subkey under HKEY_LOCAL_MACHINE. The constructor
 * opens the key read-only once, the getter reads through that handle, and the finalizer closes it.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace pDocProAutomaticOriginator
{
    public class UpdateRegistry
    {
        private RegistryKey _regKey;
        private string rProductPath = string.Empty;

        #region Constructor & Destructor
        public UpdateRegistry()
        {
            rProductPath = @"Software\pDoc Pro SDK Server";
            // OpenSubKey returns null when the subkey is absent, and the getter and finalizer
            // check for that.
            _regKey = Registry.LocalMachine.OpenSubKey(rProductPath, false);
        }

        ~UpdateRegistry()
        {
            if (_regKey != null)
            {
                _regKey.Close();
            }
        }

        #endregion Constructor & Destructor

        #region Methods
        /// <summary>
        /// get the Authentication ID of Server
        /// </summary>
        public string GetAuthenticationID()
        {
            string strServerAuthenticationID = string.Empty;
            if (_regKey != null)
            {
                // A missing value yields null rather than empty. A non-string value makes this
                // cast throw.
                strServerAuthenticationID = (String)_regKey.GetValue("AuthenticationID");
            }
            return strServerAuthenticationID;
        }
        #endregion Methods
    }
}
