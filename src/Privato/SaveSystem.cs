/*
 * Base component whose subclasses save and load a UserDataVO through SaveAndLoadData, always under
 * UserDataVO.filename.
 */
using UnityEngine;

namespace Privato
{
    public class SaveSystem : MonoBehaviour {
        public SaveSystem() { 
   
  
        }

        void Start()
        {
        }

        protected void SaveData(UserDataVO data)
        {
            // A null argument is ignored, which leaves any existing file untouched.
            if (data != null)
            {
                SaveAndLoadData<UserDataVO> saveandload = new SaveAndLoadData<UserDataVO>();
                saveandload.fileName = UserDataVO.filename;
                saveandload.data = data;
                saveandload.save(); 
            }
        }

        protected UserDataVO LoadData()
        {
            try
            {
                SaveAndLoadData<UserDataVO> saveandload = new SaveAndLoadData<UserDataVO>();
                saveandload.fileName = UserDataVO.filename;
                if (saveandload.load())
                {
                    return saveandload.data;
                }
                // A missing or unreadable file yields a fresh default UserDataVO, so callers get a
                // default object rather than an error.
                return new UserDataVO();

            }
            catch (System.NullReferenceException)
            {

                // A null reference anywhere in loading also falls back to defaults.
                return new UserDataVO();
            }

        }


    }

}
