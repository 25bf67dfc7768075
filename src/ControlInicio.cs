/*
 * Loads the saved user data at startup and sends the player to one of three scenes based on it.
 * The public methods are hooks for screen sleep, saving and logging the stored device, country and
 * email.
 */
using UnityEngine;
using Privato;
using UnityEngine.UI;

public class ControlInicio : MonoBehaviour
{

    public Text console;

	// Use this for initialization
	void Start()
	{
		OnLoad();
	
	}

	public void NeverSleep()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public void OnSave()
	{
		SaveSystemUserData.Instance.Save();
	}

	public void OnLoad()
	{
		SaveSystemUserData.Instance.Load();

		// An empty login field always goes to login, whatever modoEvento holds. Only the exact
		// string "1" picks the event menu.
		if (string.IsNullOrEmpty(SaveSystemUserData.Instance.Data.logeo)) {
            Application.LoadLevel("loginInterfaceScene");
        } else{
            if(SaveSystemUserData.Instance.Data.modoEvento=="1"){
            Application.LoadLevel("lorvibexMenuScene");
            }else{
				Application.LoadLevel("mainMenuScene");
			}
        }   
            
            
        }

	public void OnViewData()
	{
		UserDataVO tmpData = SaveSystemUserData.Instance.Data;
        Debug.Log ("OnViewData: " + tmpData.idDevice + " | " + tmpData.pais+" | "+tmpData.email);
	}

}
