using UnityEngine;
using UnityEngine.EventSystems;
using Privato;
namespace loginInterface
{
    /// <summary>
    /// Login screen: one country button per country; tapping one stores its country, completes the
    /// login and opens the menu.
    /// </summary>
    public class ControlLoginInterfce : MonoBehaviour
    {

        public GameObject botonPais;
        // Stored value and shown label of each country, by position.
        public string[] nombresPaises;
        public string[] textosPaises;

        void Start()
        {
            for (int i = 0; i < nombresPaises.Length; i++)
            {
                GameObject tmpBotonPais = (GameObject)Instantiate(botonPais, botonPais.transform.position, botonPais.transform.rotation);
                tmpBotonPais.transform.SetParent(this.transform, false);
                tmpBotonPais.GetComponent<ButtonPaisSelect>().recibirDatos(gameObject, textosPaises[i], nombresPaises[i]);
            }
        }

        public void selectCountry()
        {
            UserDataVO data = SaveSystemUserData.Instance.Data;
            data.pais = EventSystem.current.currentSelectedGameObject.GetComponent<ButtonPaisSelect>().nombrePais;
            data.logeo = "true";
            SaveSystemUserData.Instance.Save();
            if (data.modoEvento == "1")
            {
                Application.LoadLevel("lorvibexMenuScene");
            }
            else
            {
                Application.LoadLevel("mainMenuScene");
            }
        }
    }
}
