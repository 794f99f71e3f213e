/*
 * Keeps a machine-bound serial number and a set of installed license GUIDs, and stores them in an
 * encrypted settings file under the common application data folder. Save joins the serial and each
 * GUID string, puts an HMAC-SHA1 of that text in front, encodes it as UTF-16 and encrypts it with
 * the machine name as key. Load reverses each step and fails when decryption, the HMAC or the
 * serial's machine check fails. Deactivate deletes the license file and creates a marker folder,
 * and Load returns false until Save deletes that marker again.
 */
using SelvoNor.Utilities.Cryptography;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.Utilities.IO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;

namespace SelvoNor.ViewCore
{
    /// <summary>
    /// This class declares manipulation of a license file. A file denoted product licenses.
    /// The file is encrypted on the machine.
    /// </summary>
    public class LicenseFile
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LicenseFile()
        {
            // An empty serial means none has been generated yet: CustomerKey returns empty,
            // InstanceID returns 0, and Save writes nothing because the serial is shorter than
            // SerialNumberLength.
            serialNumber = string.Empty;
            // Being a set, adding a GUID that is already present does nothing, so Save writes each
            // license once.
            installedLicenses = new HashSet<Guid>();
        }

        /// <summary>
        /// The serial number for this license. Must be syncronized with the serial number
        /// in the database which is checked by the server when checking for the licenses.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return serialNumber;
            }
            set
            {
                serialNumber = value;
            }
        }

        /// <summary>
        /// Check if a certain license has been installed.
        /// </summary>
        /// <param name="license">The license</param>
        /// <returns>Does the license exist</returns>
        public bool HasLicense(Guid license)
        {
            return installedLicenses.Contains(license);
        }

        /// <summary>
        /// Add a certain license that has been installed.
        /// </summary>
        /// <param name="license">The license</param>
        public void AddLicense(Guid license)
        {
            // Only changes the in-memory set; the license is not on disk until Save is called.
            installedLicenses.Add(license);
        }

        /// <summary>
        /// Generate a license key to be saved in the database.
        /// </summary>
        /// <param name="customerKey">The customer key</param>
        /// <param name="instanceID">The instance</param>
        public void GenerateSerialNumber(string customerKey, int instanceID)
        {
            serialNumber = CreateSerialNumber(customerKey, instanceID);
        }

        /// <summary>
        /// Generate a license key to be saved in the database.
        /// </summary>
        /// <param name="customerKey">The customer key</param>
        /// <param name="instanceID">The instance</param>
        /// <returns>The serial number</returns>
        public static string CreateSerialNumber(string customerKey, int instanceID)
        {
            // Pads the instance to four digits by keeping the rightmost four characters: 7 gives
            // "0007", while 12345 gives "2345", so any leading digits beyond four are lost.
            string cert = ("0000" + instanceID.ToString()).Right(4);
            // Produces key-cert-suffix, where the suffix is eight characters of an HMAC keyed by
            // this machine's name. With an 8-character customer key the total is 8+1+4+1+8 = 22,
            // which is the layout Load, CustomerKey and InstanceID read by fixed offsets.
            return customerKey + "-" + cert + "-" + HMAC_SHA1.GetValue(customerKey + cert, Environment.MachineName).Left(8);
        }

        /// <summary>
        /// Removes Settings.lic inside the given folder, doing nothing when the folder or the file
        /// is absent.
        /// </summary>
        private static void DeleteLicenceFileIfExists(FolderItem f)
        {
            if (f.Exists)
            {
                f = f.Child("Settings.lic");
                if (f.Exists)
                {
                    f.Delete();
                }
            }
        }

        /// <summary>
        /// Deactivate the license on this machine
        /// </summary>
        public static void Deactivate()
        {
            FolderItem fVersion4;
            FolderItem fVersion4CommonSettings;
            FolderItem fVersion3Customer;
            FolderItem folderApplicationData = FolderItem.GetSpecialFolder(Environment.SpecialFolder.CommonApplicationData).Child("Evdaria POS 1.0");
            if (!folderApplicationData.Exists)
            {
                return;
            }

            fVersion4CommonSettings = folderApplicationData.Child("Common004");
            fVersion3Customer = folderApplicationData.Child("Customer001");
            // When neither settings folder exists there is nothing to deactivate, and no marker is
            // created.
            if (!fVersion4CommonSettings.Exists && !fVersion3Customer.Exists)
            {
                return;
            }

            DeleteLicenceFileIfExists(fVersion4CommonSettings);
            DeleteLicenceFileIfExists(fVersion3Customer);

            // Common004 can be missing when only the older folder existed, so it is created to
            // hold the marker.
            if (!fVersion4CommonSettings.Exists)
            {
                fVersion4CommonSettings.CreateAsFolder();
            }

            // The presence of the Settings.4 folder is the deactivation marker that Load checks
            // and Save deletes.
            fVersion4 = fVersion4CommonSettings.Child("Settings.4");
            if (!fVersion4.Exists)
            {
                fVersion4.CreateAsFolder();
            }
        }

        /// <summary>
        /// The customer key
        /// </summary>
        public string CustomerKey
        {
            get
            {
                if (serialNumber == string.Empty)
                {
                    return string.Empty;
                }
                // Relies on the 8-character customer key at the start of the layout built by
                // CreateSerialNumber.
                return serialNumber.Left(8);
            }
        }

        /// <summary>
        /// The instance
        /// </summary>
        public int InstanceID
        {
            get
            {
                if (serialNumber == string.Empty)
                {
                    return 0;
                }

                // Reads the four-digit instance part after the key and its dash and strips the
                // leading zeros, so "0042" becomes 42.
                return Convert.ToInt32(serialNumber.Substring(9, 4).TrimStart(new char[] { '0' }));
            }
        }

        /// <summary>
        /// Load the product licences from the local computer.
        /// </summary>
        /// <returns>Was the license file successfully loaded</returns>
        public bool Load()
        {
            FolderItem fSettings;
            byte[] buffer;

            FileStream fileStream;
            BinaryReader binaryReader;
            string machineName = Environment.MachineName;
            FolderItem fVersion4;
            FolderItem fVersion3Customer;

            FolderItem folderApplicationData = FolderItem.GetSpecialFolder(Environment.SpecialFolder.CommonApplicationData).Child("Evdaria POS 1.0");

            if (!folderApplicationData.Exists)
            {
                return false;
            }

            // Common004 is the current settings folder; on first Load the older Customer001
            // contents are migrated into it.
            fVersion4 = folderApplicationData.Child("Common004");
            if (!fVersion4.Exists)
            {
                fVersion3Customer = folderApplicationData.Child("Customer001");
                if (fVersion3Customer.Exists)
                {
                    fVersion4.CreateAsFolder();
                    fVersion3Customer.Copy(fVersion4, false); // Copy the settings from the older folder
                }
            }

            if (fVersion4.Exists)
            {
                fSettings = fVersion4.Child("Settings.4");
                if (fSettings.Exists)
                {
                    // The license has been deactivated
                    return false;
                }
            }
            else
            {
                return false;
            }

            fSettings = fVersion4.Child("Settings.lic");

            if (!fSettings.Exists)
            {
                return false;
            }

            fileStream = new FileStream(fSettings.AbsolutePath, FileMode.Open, FileAccess.Read);
            try
            {
                buffer = new byte[fileStream.Length];
                binaryReader = new BinaryReader(fileStream);
                try
                {
                    binaryReader.Read(buffer, 0, (int)fileStream.Length);
                    binaryReader.Close();
                }
                finally { if (binaryReader != null) binaryReader.Dispose(); }
                fileStream.Close();
            }
            finally { if (fileStream != null) fileStream.Dispose(); }

            try
            {
                // Any decryption failure, such as a file written under a different machine name,
                // makes Load return false instead of throwing.
                buffer = Cipher.Decrypt(buffer, machineName);
            }
            catch
            {
                return false;
            }

            // Save encodes with the same UTF-16 encoding, so the character offsets below match
            // what was written.
            string settings = Encoding.Unicode.GetString(buffer);

            // The file text is a fixed-length HMAC followed by the content it covers.
            string hmac = settings.Left(SHA1_Hash_Length);
            string content = settings.Substring(SHA1_Hash_Length);

            // Recomputes the HMAC over the content with the same fixed key Save uses; any altered
            // character makes the values differ and the load fail.
            if (HMAC_SHA1.GetValue(content, "<LICENSE_HMAC_KEY>") != hmac)
            {
                return false;
            }

            serialNumber = content.Left(SerialNumberLength);
            int counter = SerialNumberLength;

            string customerKey = serialNumber.Left(8);
            string cert = serialNumber.Substring(9, 4);

            // Recomputes the machine-bound suffix of the serial, so a file copied to another
            // computer is rejected here.
            if (serialNumber.Right(8) != HMAC_SHA1.GetValue(customerKey + cert, machineName).Left(8))
            {
                return false;
            }

            // The rest of the content is a run of 36-character GUID strings as written by Save.
            // Each chunk is parsed and added to the existing set, which is merged with, not
            // replaced by, what is on disk.
            while (counter < (content.Length - 1))
            {
                string s = content.Substring(counter, 36);
                counter += 36;
                installedLicenses.Add(new Guid(s));
            }

            return true;
        }

        /// <summary>
        /// Save the license
        /// </summary>
        public void Save()
        {
            FolderItem file;

            string content = string.Empty;
            FolderItem folderApplicationData = FolderItem.GetSpecialFolder(Environment.SpecialFolder.CommonApplicationData).Child("Evdaria POS 1.0");

            if (folderApplicationData.Exists)
            {
                file = folderApplicationData.Child("Common004");

                if (file.Exists)
                {
                    // Deleting the marker reactivates the license. This happens before the length
                    // check, so it takes effect even when no file is then written.
                    file = file.Child("Settings.4");
                    if (file.Exists)
                    {
                        file.Delete();
                    }
                }
            }

            // A serial shorter than the fixed layout could not be split by Load's fixed offsets,
            // so nothing is saved.
            if (serialNumber.Length < SerialNumberLength)
            {
                return;
            }

            content = serialNumber;
            foreach (Guid license in installedLicenses)
            {
                content += license.ToString();
            }

            // The HMAC goes in front of the content, matching the split Load performs with
            // SHA1_Hash_Length.
            content = HMAC_SHA1.GetValue(content, "<LICENSE_HMAC_KEY>") + content;

            byte[] decryptedData = Encoding.Unicode.GetBytes(content);


            if (!folderApplicationData.Exists)
            {
                folderApplicationData.CreateAsFolder();
            }

            file = folderApplicationData.Child("Common004");
            if (!file.Exists)
            {
                file.CreateAsFolder();
            }

            file = file.Child("Settings.lic");


            // FileMode.Create replaces any previous license file completely.
            FileStream fileStream = new FileStream(file.AbsolutePath, FileMode.Create);
            try
            {
                BinaryWriter binaryWriter = new BinaryWriter(fileStream);
                try
                {
                    binaryWriter.Write(Cipher.Encrypt(decryptedData, Environment.MachineName));
                    binaryWriter.Close();
                }
                finally { if (binaryWriter != null) binaryWriter.Dispose(); }
                fileStream.Close();
            }
            finally { if (fileStream != null) fileStream.Dispose(); }

            // Resolves the built-in Users group from its well-known SID so the lookup does not
            // depend on the language of the account name. Full control lets other user accounts
            // overwrite the file on later saves.
            NTAccount usersAccount = (NTAccount)new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null).Translate(typeof(NTAccount));
            file.GrantPermission(usersAccount, FileSystemRights.FullControl);
        }

        /// <summary>
        /// Character length of the HMAC prefix that Save writes and Load removes.
        /// </summary>
        private const int SHA1_Hash_Length = 40;
        /// <summary>
        /// The 8+1+4+1+8 characters of the serial layout built by CreateSerialNumber.
        /// </summary>
        private const int SerialNumberLength = 22;

        private string serialNumber;
        private HashSet<Guid> installedLicenses;
    }
}
