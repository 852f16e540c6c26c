/*
 * Stores a client identifier in two places: the game value store under the key ClientGuid, and a
 * JSON file in a fixed folder under local application data. Load starts from the store and lets
 * non-empty file content override it, so the file wins when both exist, while Save writes both.
 * File and parse errors are swallowed, so Load returns what it had read before the error, or an
 * empty string.
 */
using Core.Common.Helper;
using Core.Interfaces.IO;
using Kraken.Core.GameLogic;
using Newtonsoft.Json;
using System;
using System.IO;

namespace Core.Common.IO
{
    public class ClientGuidStorage : IClientGuidStorage
    {
        private const string FOLDER_STRUCTURE = "CopsWorldTour/UserData";
        private const string GUID_FILE = "Client_Guid.json";

        public string DataManagerId { get; private set; }

        public ClientGuidStorage()
        {
            DataManagerId = "ClientGuid";
        }

        public string Load()
        {
            string storageFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), FOLDER_STRUCTURE);
            string guidFilePath = Path.Combine(storageFolderPath, GUID_FILE);

            string storedGuid = string.Empty;

            try
            {
                var storedValue = DataManager.GetGameValue(DataManagerId);
                if (storedValue != null)
                {
                    storedGuid = storedValue.ToString();
                }

                // Folder and file must both exist; otherwise the store value stands.
                var guidFileContent = Directory.Exists(storageFolderPath) && File.Exists(guidFilePath) ? File.ReadAllText(guidFilePath) : string.Empty;
                if (!string.IsNullOrEmpty(guidFileContent))
                {
                    storedGuid = JsonConvert.DeserializeObject<StoredClientGuid>(guidFileContent).Guid;
                }
            }
            catch (Exception)
            {
            }

            return storedGuid;
        }

        public void Save(string guid)
        {
            // A null or empty value is written to neither place.
            if (string.IsNullOrEmpty(guid))
            {
                return;
            }

            // The store is set before the file is written, so a failed write still leaves the
            // value in the store.
            DataManager.SetGameValue(DataManagerId, guid);

            // save to hard storage.
            string storageFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), FOLDER_STRUCTURE);
            string guidFilePath = Path.Combine(storageFolderPath, GUID_FILE);

            string fileContents = JsonConvert.SerializeObject(new StoredClientGuid() { Guid = guid });

            try
            {
                if (!Directory.Exists(storageFolderPath))
                {
                    Directory.CreateDirectory(storageFolderPath);
                }

                File.WriteAllText(guidFilePath, fileContents);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// File shape: one Guid property, as in {"Guid":"…"}.
        /// </summary>
        [Serializable]
        class StoredClientGuid
        {
            [JsonProperty("Guid")]
            public string Guid { get; set; }
        }
    }
}
