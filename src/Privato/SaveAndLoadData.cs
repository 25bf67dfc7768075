/*
 * Stores objects in files under the app's persistent data folder using BinaryFormatter. One path
 * sets data and fileName and then calls save or load, which serialize T itself. The texture path
 * takes a file name on each call and serializes a PNG byte array, ignoring T. Every path is the
 * root folder plus the given name.
 */
using System;
using UnityEngine;
using System.IO;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Privato
{
    public class SaveAndLoadData<T>
    {
        /// <summary>
        /// The root folder ends in a slash so names join directly: 'a.dat' gives persistentDataPath
        /// + '/a.dat'.
        /// </summary>
        private string _rootPath;
        private string _filePath;
        private string _fileName;
        private T _data;

		//init Save and load information
		public SaveAndLoadData(){         
         	System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
			_rootPath = Application.persistentDataPath + "/";
		}
        
        //creacte get  set data Object

        public T data {

            get {
                return this._data;
            }
            set {
                this._data = value;
            }
            
        }
        //creacte get  set fielname file

        public string fileName
        {

            get {
                return this._fileName;
            }
            set {
                // The full path is fixed here, so save and load depend on fileName being set
                // first.
                this._filePath = this._rootPath + value ;
                this._fileName =  value ;
            }
        }
        /// <summary>
        /// Save as a DAT file to compatible with IOS
        /// </summary>
        public void save()
        {
            // Save silently does nothing when there is no data or no file name, rather than
            // throwing.
            if (this._data == null)
            {
                return;
            }
            if (this._fileName == null) {
                return;
            }
            // Construct a BinaryFormatter and use it to serialize the data to the stream.
            BinaryFormatter formatter = new BinaryFormatter();
            // File.Create overwrites any existing file at this path.
            FileStream file = File.Create(_filePath);
            formatter.Serialize(file, this._data);
            file.Close();

        }
        /// <summary>
        /// Load FIle as a DAT file convert to object with you define
        /// </summary>
        /// <returns></returns>
        public bool load()
        {
            // A missing name throws here, whereas save just returns.
            if (this._fileName == null)
            {
                throw new Exception("fileName is Null");
            }

            // A missing file returns false and leaves data unchanged.
            if (File.Exists(_filePath))
            {


                FileStream file = File.Open(_filePath, FileMode.Open);
                try
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    this._data = (T)formatter.Deserialize(file);
                    file.Close();

                    return true;
                }
                catch (SerializationException ex1) {

                    Debug.Log(ex1.Message);
                    return false;
                }
                catch (IOException ex2) {
                    Debug.Log(ex2.Message);
                    return false;
                }
                catch (Exception ex3) {
                    Debug.Log(ex3.Message);
                    return false;
                }
                finally
                {
                    file.Close();
                }



            }
            return false;
        }


        #region define texture API
        /// <summary>
        /// Save texture from filename and T texture
        /// </summary>
        /// <param name="picture"></param>
        /// <param name="filename"></param>
        public void SaveTexture(Texture2D picture, string filename)
        {

            // The texture is stored as a serialized PNG byte array, which LoadTexture decodes
            // back.
            this.Serialize(filename, picture.EncodeToPNG());
        }
        /// <summary>
        /// Load texture from filename and convert to T texture
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public Texture2D LoadTexture(string filename)
        {
            string path = _rootPath + filename;
            // An absent file gives null, but a corrupt file throws from Deserialize because
            // nothing here catches it.
            if (!System.IO.File.Exists(path))
                return null;
            byte[] imageBytes = Deserialize<byte[]>(filename);
            // LoadImage replaces this initial size with the decoded image's own dimensions.
            Texture2D theImage = new Texture2D(23, 23);
            theImage.LoadImage(imageBytes);

            return theImage;
        }
        private void Serialize(string filename, object objectToSerialize)
        {
            Stream stream = null;
            try
            {
                stream = System.IO.File.Open(_rootPath + filename, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                var bFormatter = new BinaryFormatter();
                bFormatter.Serialize(stream, objectToSerialize);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }
        /// <summary>
        /// The caller's type argument must match the stored type, or the cast throws after the
        /// stream is closed.
        /// </summary>
        private A Deserialize<A>(string filename)
        {
            string path = _rootPath + filename;
            A deserializeObject;
            Stream stream = null;
            try
            {
                stream = System.IO.File.Open(path, FileMode.Open, FileAccess.Read);
                var bFormatter = new BinaryFormatter();

                deserializeObject = (A)bFormatter.Deserialize(stream);

            }
            finally
            {

                // Closing in finally releases the file even when deserialization throws.
                if (stream != null)
                    stream.Close();
            }

            return deserializeObject;
        }
        #endregion
    }



  
}
