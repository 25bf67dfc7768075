/*
 * Downloads images as sprites and stores or reads textures as files, through a singleton component
 * that survives scene loads. RequestSprite calls the inherited Post and hands its callback either
 * a sprite or null. The save and load methods each build a throwaway SaveAndLoadData whose type
 * argument is the empty container class, because the texture methods never touch that type. Loaded
 * textures become sprites through texture2dToSprite.
 */
using System;
using UnityEngine;

namespace Privato
{
    public class ImageManager : ServerRequest
    {

        // Singleton
        private static ImageManager instance = null;

        /// <summary>
        /// Keeps the first ImageManager, marked to survive scene loads, and destroys the whole
        /// GameObject of any later duplicate.
        /// </summary>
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


        public static ImageManager Instance
        {
            get {
                if (instance == null)
                {
                    GameObject singleton = new GameObject();
                    // AddComponent runs Awake at once, so the new object is registered and marked
                    // DontDestroyOnLoad before this assignment.
                    instance = singleton.AddComponent<ImageManager>();
                    singleton.name = "ImageManagerSingleton";

                }
                return instance;
            }
        }


        #region define public fonct


        //Save texture API
        public void SaveTexture(Texture2D tex, string filename)
        {
            SaveAndLoadData<ImageManagerContainer> container = new SaveAndLoadData<ImageManagerContainer>();
            container.SaveTexture(tex, filename);
        }
        //Load Texture API
        public Texture2D LoadTexture(string filename)
        {
            SaveAndLoadData<ImageManagerContainer> container = new SaveAndLoadData<ImageManagerContainer>();
            return container.LoadTexture(filename);
        }
        //Load Sprite API
        public Sprite LoadSprite(string filename)
        {
            SaveAndLoadData<ImageManagerContainer> container = new SaveAndLoadData<ImageManagerContainer>();
            // A missing file yields a null texture, so the sprite is null too.
            return texture2dToSprite(container.LoadTexture(filename));
        }
        //Convert texture to sprite
        private Sprite texture2dToSprite(Texture2D texture)
        {

            Sprite sprite;

            // Unity's bool conversion treats a null or destroyed texture as false.
            if (texture)
            {

                // The pivot sits at the bottom-left with 100 pixels per unit, so a 200x100 texture
                // becomes a sprite 2 by 1 units in size.
                sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero, 100);


            }
            else
            {

                sprite = null;
            }

            return sprite;
        }
        /// <summary>
        /// Request sprite in url
        /// </summary>
        /// <param name="url"></param>
        /// <param name="callback"></param>
        public void RequestSprite(string url, Callback callback)
        {

            // When offline, the callback fires immediately with null and no request is sent.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {

                Post(url, null, delegate( WWW data, string error)
                {

                    if (string.IsNullOrEmpty(error))
                    {

                        Sprite sprite = Sprite.Create(data.texture, new Rect(0, 0, data.texture.width, data.texture.height), Vector2.zero, 100);
                        callback(sprite);

                    }
                    else
                    {
                        // Any non-empty error string gives the caller null instead of a sprite.
                        callback(null);

                    }

                });
            }
            else
            {
                callback(null);
            }

        }

        //declate Callback for async request

        public delegate void Callback(Sprite sp);

        #endregion

        #region define Container imageManager
        [System.Serializable]
        public class ImageManagerContainer
        {

           
            public ImageManagerContainer()
            {
            }

        }

        #endregion
    }





}
