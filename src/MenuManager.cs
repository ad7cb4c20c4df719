/*
 * Drives the main menu scene: its buttons open dialogs, start a level through the Loader scene,
 * change control settings, and reach PlayGameServices sign-in and the leaderboard. openDialog and
 * closeDialog track at most one dialog in activeDialog and hide the gun and menu elements while
 * one is open. The buy-coins dialog records where it was opened from in two flags, so its back
 * button can return to the shop or level dialog.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    public GameObject menuElements;

    public UILabel controlModeLabel;
    public UISlider sensitivitySlider;

    public GameObject confirmExitDialog;
    public GameObject optionsDialog;
    public GameObject shopDialog;
    public GameObject buyCoinsDialog;
    public GameObject levelDialog;
    
    public UISprite thirdButton;
    public UISprite secondButton;
    
    public GameObject gun;
    
    private GameObject activeDialog;
    
    private bool openedBuyCoinsFromNoCoins;
    private bool openedBuyCoinsFromNoCoinsToLevel;
    
    private ShopManager shopManager;
    private TPGPGManager gpgManager;
    
    /// <summary>
    /// Controls are shown from Globals as loaded from settings; a popup ad is attempted, and a
    /// Chartboost video is cached if none is ready.
    /// </summary>
    private void Start()
    {
        shopManager = GameObject.Find("ShopManager").GetComponent<ShopManager>();
        gpgManager = GameObject.Find("MyGPGManager").GetComponent<TPGPGManager>();
        
        sensitivitySlider.value = Globals.sensitivity;
        controlModeLabel.text = (Globals.controlMode == Globals.ControlMode.TILT) ? "TILT" : "TOUCH";
        
        PopupAdManager.ShowPopupAd();

        if (!TPChartboostManager.HasCachedVideo())
        {
            TPChartboostManager.CacheVideo();
        }

        TPAdmobManager.ShowTopBanner(true);
    }
    
    
    public void playPressed()
    {
        openDialog(levelDialog);
    }
    
    public void levelSelectorBackPressed()
    {
        closeDialog(levelDialog);
    }

    public void level1Pressed()
    {
        // Sets both the scene Loader will open and the name that restartPressed reuses later.
        Globals.curLevelName = GameManager.levelToLoad = "Game";
        Application.LoadLevel("Loader");
    }

    public void level2Pressed()
    {
        // Level 2 does nothing until it is owned.
        if (!Globals.hasLevel2)
        {
            return;
        }

        Globals.curLevelName = GameManager.levelToLoad = "Game2";
        Application.LoadLevel("Loader");
    }
    
    public void exitPressed()
    {
        PopupAdManager.ShowPopupAd();
        openDialog(confirmExitDialog);
    }
    
    public void exitNoPressed()
    {
        closeDialog(confirmExitDialog);
    }
    
    public void exitYesPressed()
    {
        Application.Quit();
    }
    

    
    public void freePressed()
    {
        PopupAdManager.ShowPopupAd();
    }
    
    public void optionsPressed()
    {
        gpgManager.updateUI();
        openDialog(optionsDialog);
    }
    
    /// <summary>
    /// Sensitivity and control mode change Globals immediately, but they are written to storage
    /// only when the options dialog closes.
    /// </summary>
    public void optionsBackPressed()
    {
        closeDialog(optionsDialog);
        SaveManager.SaveSettings();
    }
    
    public void sensitivtySliderChanged()
    {
        Globals.sensitivity = sensitivitySlider.value;
    }
    
    
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape is ignored unless the loaded scene is named Menu; with no dialog open it asks
            // to exit, otherwise it closes the open dialog.
            if (Application.loadedLevelName == "Menu")
            {
                if (activeDialog == null)
                {
                    openDialog(confirmExitDialog);
                    PopupAdManager.ShowPopupAd();
                }
                else
                {
                    closeDialog(activeDialog);
                }
            }
        }
    }
    
    /// <summary>
    /// Hides any dialog already open first, so switching never leaves two dialogs visible.
    /// </summary>
    private void openDialog(GameObject dialog)
    {
        if (activeDialog != null)
        {
            activeDialog.SetActive(false);
        }
        
        dialog.SetActive(true);
        activeDialog = dialog;
        
        gun.SetActive(false);
        menuElements.SetActive(false);
    }
    
    /// <summary>
    /// Clears activeDialog whichever dialog is passed, and shows the menu again.
    /// </summary>
    private void closeDialog(GameObject dialog)
    {
        dialog.SetActive(false);
        activeDialog = null;
        
        gun.SetActive(true);
        menuElements.SetActive(true);
    }
    
    public void controlMethodPressed()
    {
        if (Globals.controlMode == Globals.ControlMode.TILT)
        {
            Globals.controlMode = Globals.ControlMode.TOUCH;
            controlModeLabel.text = "TOUCH";
        }
        else
        {
            Globals.controlMode = Globals.ControlMode.TILT;
            controlModeLabel.text = "TILT";
        }
    }
    
    
    public void shopPressed()
    {
        openDialog(shopDialog);
    }
    
    public void shopBackPressed()
    {
        closeDialog(shopDialog);
    }
    
    
    public void plusCoinPressed()
    {
        openedBuyCoinsFromNoCoins = false;
        openedBuyCoinsFromNoCoinsToLevel = false;
        
        openDialog(buyCoinsDialog);
        shopManager.initPlusCoins();
    }
    
    /// <summary>
    /// When the coin dialog was opened for lack of coins, reopens the shop or level dialog;
    /// openDialog then hides the menu again.
    /// </summary>
    public void plusCoinBackPressed()
    {
        closeDialog(buyCoinsDialog);
        
        if (openedBuyCoinsFromNoCoins)
        {
            openDialog(shopDialog);
        }
        else if (openedBuyCoinsFromNoCoinsToLevel)
        {
            openDialog(levelDialog);
        }
    }


    /// <summary>
    /// Each not-enough path sets one flag and clears the other, so back returns to exactly one
    /// place.
    /// </summary>
    public void notEnoughCoins()
    {
        openedBuyCoinsFromNoCoins = true;
        openedBuyCoinsFromNoCoinsToLevel = false;
        openDialog(buyCoinsDialog);
    }

    public void notEnoughCoinsForLevel()
    {
        openedBuyCoinsFromNoCoinsToLevel = true;
        openedBuyCoinsFromNoCoins = false;
        openDialog(buyCoinsDialog);
    }


    public void googleSignInPressed()
    {   
        Debug.Log(".............googleSignInPressed................");        
        PlayGameServices.authenticate();        
    }

    public void googleSignOutPressed()
    {    
        Debug.Log(".............googleSignOutPressed................");        
        PlayGameServices.signOut();
        gpgManager.updateUI(false);        
    }
    
    public void scoresPressed()
    {   
        Debug.Log(".............scoresPressed................");  
        
        // Not signed in means signing in is requested instead of showing the leaderboard.
        if (!PlayGameServices.isSignedIn()) 
        {
            PlayGameServices.authenticate();
        } 
        else 
        {         
            PlayGameServices.showLeaderboard(Globals.leaderBoardID);
        }
    }
}
