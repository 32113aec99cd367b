using System;
using Microsoft.Win32;

namespace Agilent.TMToolkit.Apps
{
    /// <summary>
    /// Provides a <see cref="System.Type"/> for storing and recalling Instrument Explorer 
    /// options.  These options may be specified from the command line or the Windows registry.
    /// </summary>
    public class InstrumentExplorerOptions
    {
        #region Private members

        private string m_altConfigFile = String.Empty;

        #endregion

        #region Private static constants

        private const string s_hkcuKeyName = @"Software\Agilent\TMToolkit\2.1";
        private const string s_useAltKeyName = @"InstrumentExplorer_UseAltConfigFile";
        private const string s_altFileNameKeyName = @"InstrumentExplorer_AltConfigFileName";
        #endregion
        
        #region Public properties

        /// <summary>
        /// Gets/sets whether Instrument Explorer uses an alternate configuration file.
        /// </summary>
        public bool UseAlternateConfigFile
        {
            get { return m_useAltConfig; }
            set { m_useAltConfig = value; }
        }
        private bool m_useAltConfig = false;

        public string AlternateConfigFileName
        {
            get { return m_altConfigFile; }
            // Null is stored as an empty string, so the getter never returns null and Save always
            // writes a string.
            set { m_altConfigFile = value != null ? value : String.Empty; }
        }

        #endregion

        #region Public static API members
        /// <summary>
        /// Saves the current Instrument Explorer options to the logged on user's registry.
        /// </summary>
        public void Save()
        {
            // CreateSubKey opens the key if it exists and creates it otherwise, so saving works
            // for a user who has never saved before.
            RegistryKey userKey = Registry.CurrentUser.CreateSubKey(s_hkcuKeyName);
            if (userKey != null)
            {
                // The flag is stored as a registry DWORD of 0 or 1, which Load reads back as an
                // int.
                userKey.SetValue(s_useAltKeyName, m_useAltConfig ? 1 : 0);
                userKey.SetValue(s_altFileNameKeyName, m_altConfigFile);
                userKey.Close();
            }
        }

        /// <summary>
        /// Populates an <see cref="InstrumentExplorerOptions"/> type with previously saved options from
        /// the logged on user's registry.
        /// </summary>
        /// <returns>
        /// A new <see cref="InstrumentExplorerOptions"/> object which either has the previously 
        /// used options or the default options if the options have not previously been saved.
        /// </returns>
        public static InstrumentExplorerOptions Load()
        {
            InstrumentExplorerOptions options = new InstrumentExplorerOptions();
            RegistryKey userKey = Registry.CurrentUser.OpenSubKey(s_hkcuKeyName);
            // If the key has never been written, the defaults stay in place: no alternate file and
            // an empty name.
            if (userKey != null)
            {
                try
                {
                    // The cast needs the value to be a DWORD. A missing value gives an empty string.
                    options.UseAlternateConfigFile = ((int)userKey.GetValue(s_useAltKeyName, 0) != 0);
                    options.AlternateConfigFileName = (string)userKey.GetValue(s_altFileNameKeyName, String.Empty);
                }
                catch (InvalidCastException)
                {
                    // Options stored as another type cannot be read and give way to the defaults.
                    options = new InstrumentExplorerOptions();
                }
                userKey.Close();
            }
            return options;
        }
        #endregion
    }
}
