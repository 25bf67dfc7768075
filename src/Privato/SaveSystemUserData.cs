using UnityEngine;

namespace Privato
{
    /// <summary>
    /// Holds the user data for every scene and saves it to the device through SaveSystem.
    /// </summary>
    public class SaveSystemUserData : SaveSystem
    {

        // Singleton
        private static SaveSystemUserData instance = null;

        private UserDataVO data;

        void Awake() {

            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }

        public static SaveSystemUserData Instance
        {
            get {
                if (instance == null)
                {
                    GameObject singleton = new GameObject();
                    instance = singleton.AddComponent<SaveSystemUserData>();
                    singleton.name = "SaveSystemUserDataSingleton";

                }
                return instance;
            }
        }

        // Read from the file the first time it is asked for.
        public UserDataVO Data
        {
            get {
                if (data == null)
                {
                    Load();
                }
                return data;
            }
        }

        public void Load()
        {
            data = LoadData();
        }

        public void Save()
        {
            SaveData(Data);
        }
    }
}
