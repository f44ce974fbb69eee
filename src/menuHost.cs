/*
 * Main menu buttons: free the cursor on start, store 0 under 'player wants to restart' and load
 * 'printer room', quit, or swap the menu and credits panels by toggling their parents.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class menuHost : MonoBehaviour
{
    [SerializeField] public GameObject menuParent;
    [SerializeField] public GameObject creditsParent;
    void Start()
    {
        Cursor.lockState = CursorLockMode.None;
    }
    public void StartGame()
    {
        PlayerPrefs.SetInt("player wants to restart", 0);
        SceneManager.LoadScene("printer room");
        print("going to printer room");
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public void ShowCredits()
    {
        menuParent.SetActive(false);
        creditsParent.SetActive(true);
    }

    public void ShowMainMenu()
    {
        creditsParent.SetActive(false);
        menuParent.SetActive(true);
    }
}
