/*
 * Binds one country button to its panel and label, and forwards clicks to the panel's login
 * controller.
 */
using UnityEngine;
using UnityEngine.UI;
namespace loginInterface
{
    public class ButtonPaisSelect : MonoBehaviour
    {

        GameObject panelContent;
        public Text miTextoNombrePais;
        public string nombrePais;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Must run before selectCountry, since it is the only place panelContent is set. The label
        /// text and the stored country value may differ.
        /// </summary>
        public void recibirDatos(GameObject miPanel, string PnombrePaisText, string PnombrePais)
        {
            panelContent = miPanel;
            nombrePais = PnombrePais;
            miTextoNombrePais.text = PnombrePaisText;

        }

        public void selectCountry()
        {
            panelContent.GetComponent<ControlLoginInterfce>().selectCountry();
        }

        public void destruirBotonPais()
        {
            // Destroying the GameObject also removes this component, so the second call adds
            // nothing beyond that.
            Destroy(gameObject);
            Destroy(this);
        }
    }
}
