/*
 * Shows one news item. recibirDatos fills the title and content texts and stores the image URL,
 * the link and the owning controller. Unless the image value is "no found", Update starts the
 * download on the next frame and, once it completes, puts the image into the child RawImage. Two
 * taps on verDetalleTweet within half a second ask the controller to open the link.
 */
using UnityEngine;
using UnityEngine.UI;

namespace timeLineNoticias
{
	public class PanelNoticia : MonoBehaviour {

		private float lastClick = 0;

		public Text contenido;

		string miUrl;
		/// <summary>
		/// This default image URL is replaced when recibirDatos runs.
		/// </summary>
		string targetFileImg = "http://www.newsapp.example/imagenesVideos/caballo.jpg";
		Texture2D t_dynamic_tx; 
		WWW t_load; 
		bool comenzar = false;

		GameObject miPadre;

		void Start () {
		}

		void Update () {
			if (comenzar) {
				if (t_load == null) { 
					t_load = new WWW (targetFileImg);

				} else if (t_load.isDone && t_dynamic_tx == null) { 
					// The 64x64 size is only a starting size, because LoadImageIntoTexture resizes
					// the texture to the downloaded image.
					t_dynamic_tx = new Texture2D (64, 64); 
					t_load.LoadImageIntoTexture (t_dynamic_tx); 
					transform.Find ("RawImage").GetComponent<RawImage>().texture = t_dynamic_tx ;
				}      
			}
		}
		public void recibirDatos(string ptextoTitulo,string pImg,string pUrl,string pContenido,GameObject pPadre){
			transform.Find ("TextTitulo").GetComponent<Text> ().text = ptextoTitulo;
			transform.Find ("TextContenido").GetComponent<Text> ().text = pContenido;

			targetFileImg = pImg;
			miUrl = pUrl;
			miPadre = pPadre;

			if (targetFileImg != "no found"){
				
				comenzar = true;
			}
		}

		public void verDetalleTweet(){

			// The first tap only records its time. For example, taps at 3.0 s and 3.3 s are 0.3 s
			// apart, which is under 0.5, so the second tap opens the link.
			if (Time.time - lastClick < 0.5)
			{
				miPadre.GetComponent<ControlTimeLineNoticias>().irAwebContent(miUrl);
			}
			lastClick = Time.time;
		}
	}
}
