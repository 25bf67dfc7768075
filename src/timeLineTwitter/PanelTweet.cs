/*
 * Shows one post. recibirDatos sets its text and date, stores the id and avatar URL, and raises
 * comenzar. Update then downloads the avatar over several frames into imagenTweet and lowers the
 * flag when it is done. Two taps within half a second open the post's status page.
 */
using UnityEngine;
using UnityEngine.UI;

namespace timeLineTwitter
{
	public class PanelTweet : MonoBehaviour {
		

		private float lastClick = 0;

		public Text fechaTweet;
		public RawImage imagenTweet;

		string miIdTweet;
		string miFotoTweet;

		Texture2D t_dynamic_tx; 
		WWW t_load; 
		bool comenzar = false;

		void Start () {
		}

		void Update () {

			if (comenzar) {
			
				if (t_load == null) {
				
					t_load = new WWW (miFotoTweet); 

				} else if (t_load.isDone && t_dynamic_tx == null) { 

					// The size is only a starting size, because LoadImageIntoTexture resizes the
					// texture to the downloaded image.
					t_dynamic_tx = new Texture2D (64, 64);

					t_load.LoadImageIntoTexture (t_dynamic_tx);
					imagenTweet.texture = t_dynamic_tx ;

					// Lowering the flag stops any further checks in later frames.
					comenzar = false;
				}      
			}
		}
		public void recibirDatos(string ptextoTweet,string pFechaTweet,string pmiIdTweet,string pMiFotoTweet){

			transform.Find ("TextTweet").GetComponent<Text> ().text = ptextoTweet;
			fechaTweet.text = pFechaTweet;

			miIdTweet = pmiIdTweet;
			miFotoTweet = pMiFotoTweet;

			comenzar = true;

		}

		public void verDetalleTweet(){

			// The first tap only records its time; a second tap less than 0.5 s later opens the
			// page.
			if (Time.time - lastClick < 0.5)
			{
				Application.OpenURL ("https://twitter.com/SampleAccount/status/" + miIdTweet);
			}
			lastClick = Time.time;
		}
	}
}
