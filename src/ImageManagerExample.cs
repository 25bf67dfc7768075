/*
 * Shows the image round trip: OnSave downloads a sprite and stores its texture to a file, and
 * OnLoad reads that file back into the UI Image.
 */
using UnityEngine;
using UnityEngine.UI;
using Privato;
public class ImageManagerExample : MonoBehaviour {

    public Image image;
    
    public void OnSave() {

        string url = "http://www.nuevasmascotas.com/wp-content/uploads/2013/02/perro-listo.jpg";
        ImageManager.Instance.RequestSprite( url, delegate(Sprite sprite) {

                // Null here means the device was offline or the request failed.
                if (sprite != null)
                {
                    ImageManager.Instance.SaveTexture(sprite.texture, "perro.dat");
                }
       
       });

    }

    public void OnLoad() {
        
          
           image.sprite =  ImageManager.Instance.LoadSprite("perro.dat");

       
       
    }
}
