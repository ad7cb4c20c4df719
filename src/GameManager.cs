/*
 * Runs one timed round: a 60-second clock counts down in Update, and each hit reported through
 * addScore goes to playWow, which grows a combo, adds points and coins and launches floating
 * pop-up labels. An ambulance hit also adds five seconds. When the clock passes zero the round
 * enters GAME_OVER and shows a continue dialog. There, gems buy another 60 seconds through
 * continueGamePressed, or, if the player is short, an in-app purchase whose success event
 * re-enters that method. Skipping leads to playGameOver. Shared progress lives in static Globals
 * fields and is persisted through SaveManager, and store and rewarded-video callbacks are attached
 * in OnEnable and detached in OnDisable.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour
{

    /// <summary>
    /// Only PLAYING lets the clock run and the joystick sprites update; GAME_OVER covers both the
    /// continue dialog and the final menu.
    /// </summary>
    public enum GameState
    {
        PLAYING,
        GAME_OVER
    };

    /// <summary>
    /// Gems charged for the next continue; starts at 1 each round and rises by one per continue,
    /// capped at 3.
    /// </summary>
    private int continueCost;

    /// <summary>
    /// Scene name read by Loader; static, so it survives the switch to the Loader scene.
    /// </summary>
    public static string levelToLoad;

    /// <summary>
    /// Static so other scripts can read it without a reference; Start resets it to PLAYING for
    /// every round.
    /// </summary>
    public static GameState gameState;

    public GameObject buttonFreeCoins;
    public GameObject buttonDoubleCoins;
    public GameObject gameOverMenu;
    public GameObject continueDialog;
    public GameObject pauseMenu;
    public GameObject comboPanel;
    public UILabel comboText;
    public UILabel continueCostLabel;
    public UILabel your_best_text;
    public UILabel final_earned_coins;
    public UILabel time_text;
    public UILabel score_text;
    public UILabel final_score_text;
    public UILabel coins_text;
    public UILabel total_gems_text;


    /// <summary>
    /// totalEarnedCoins is the round's running total shown on screen, while curEarnedCoins holds
    /// only coins not yet added to Globals.totalMoney and is zeroed after the timeout banking.
    /// </summary>
    private int totalEarnedCoins;
    private int curEarnedCoins;
    private int score;
    private float timeLeft;

    private bool isPaused;

    /// <summary>
    /// Seconds left before the combo lapses; refilled to 2.7 by every hit.
    /// </summary>
    private float comboTimer;
    private int curCombo;
    private bool comboIndicatorActive;


    /// <summary>
    /// Index of the pop-up label set used last; cycles 0, 1, 2.
    /// </summary>
    private int curWowTextNo;

    public GameObject joystick;
    public GameObject joystickBorder;
    private Transform transJoystick;
    private Transform transJoystickBorder;

    /// <summary>
    /// Three parallel sets of pop-up objects, rotated by curWowTextNo so up to three consecutive
    /// pop-ups animate on separate objects.
    /// </summary>
    private UIPanel[] wowPanelsCoins;
    private Transform[] wowTransforms;
    private UILabel[] wowTextsCoins;
    private UILabel[] wowTexts;

    private UILabel wowText_Time;
    private Transform wowText_Time_Transform;
    private UIPanel wowPanel_Coins;

    private InGameInputManager inputManager;


    private void Start()
    {
        // Hides the banner during play, and setting shouldDisplayAd lets the next popup request
        // actually show an ad.
        TPAdmobManager.HideBanner();
        Globals.shouldDisplayAd = true;
        // Loads saved money and best score so the best label and gem count start from stored
        // values.
        SaveManager.LoadMoney();
        SaveManager.LoadScore();
        your_best_text.text = Globals.yourBest.ToString();
        gameState = GameState.PLAYING;
        
        SoundManagerC.init();
        
        continueCost = 1;
        score = 0;
        score_text.text = score.ToString();
        
        totalEarnedCoins = 0;
        curEarnedCoins = 0;
        coins_text.text = totalEarnedCoins.ToString();
        
        // A round, like each continue, starts with 60 seconds.
        timeLeft = 60.0f;
        time_text.text = timeLeft.ToString();
        
        transJoystick = joystick.transform;
        transJoystickBorder = joystickBorder.transform;

        // The joystick sprites stay hidden until a touch on the joystick side activates them in
        // UpdateJoystick.
        joystick.SetActive(false);
        joystickBorder.SetActive(false);
        
        // The double-coins offer is shown only while the upgrade is not owned.
        buttonDoubleCoins.SetActive(!Globals.hasDoubleCoins);

        // GameObject.Find returns null when no object has the name, and the GetComponent call on
        // it would then throw, so these scene objects must exist under exactly these names.
        inputManager = GameObject.Find("InputManager").GetComponent<InGameInputManager>();
        
        
        wowTexts = new UILabel[3];
        wowTexts[0] = GameObject.Find("WowText1").GetComponent<UILabel>();
        wowTexts[1] = GameObject.Find("WowText2").GetComponent<UILabel>();
        wowTexts[2] = GameObject.Find("WowText3").GetComponent<UILabel>();
        
        wowText_Time = GameObject.Find("WowText_Time").GetComponent<UILabel>();
        
        wowTransforms = new Transform[3];
        wowTransforms[0] = wowTexts[0].gameObject.transform;
        wowTransforms[1] = wowTexts[1].gameObject.transform;
        wowTransforms[2] = wowTexts[2].gameObject.transform;
        
        wowText_Time_Transform = wowText_Time.gameObject.transform;
        
        wowPanelsCoins = new UIPanel[3];
        wowPanelsCoins[0] = GameObject.Find("WowPanel_Coins1").GetComponent<UIPanel>();
        wowPanelsCoins[1] = GameObject.Find("WowPanel_Coins2").GetComponent<UIPanel>();
        wowPanelsCoins[2] = GameObject.Find("WowPanel_Coins3").GetComponent<UIPanel>();
        
        wowTextsCoins = new UILabel[3];
        wowTextsCoins[0] = GameObject.Find("WowText_Coins1").GetComponent<UILabel>();
        wowTextsCoins[1] = GameObject.Find("WowText_Coins2").GetComponent<UILabel>();
        wowTextsCoins[2] = GameObject.Find("WowText_Coins3").GetComponent<UILabel>();
    }

    /// <summary>
    /// Each subscription is paired with a removal in OnDisable, so the static events do not keep
    /// calling a disabled or destroyed manager.
    /// </summary>
    private void OnEnable()
    {
        TPIAPManager.iapPurchaseConsumableSuccessEvent += purchaseSuccess;
        TPIAPManager.iapPurchaseNonconsumableSuccessEvent += purchaseSuccessNonConsumable;

        Chartboost.didCompleteRewardedVideoEvent += didCompleteRewardedVideoEvent;
        AdColony.OnVideoFinished += didCompleteAdcolonyVideoEvent;
       
        VideoAdManager.unityAdsFinishedEvent += didCompleteUnityAdsVideoEvent;
    }

    private void OnDisable()
    {
        TPIAPManager.iapPurchaseConsumableSuccessEvent -= purchaseSuccess;
        TPIAPManager.iapPurchaseNonconsumableSuccessEvent -= purchaseSuccessNonConsumable;

        Chartboost.didCompleteRewardedVideoEvent -= didCompleteRewardedVideoEvent;
        AdColony.OnVideoFinished -= didCompleteAdcolonyVideoEvent;
     
        VideoAdManager.unityAdsFinishedEvent -= didCompleteUnityAdsVideoEvent;
    }

    /// <summary>
    /// Inside FixedUpdate Time.deltaTime is the fixed step, so the combo lapses 2.7 seconds of
    /// scaled time after the last hit. The reset happens only on the step that takes the timer
    /// below zero; it hides the panel, and the next hit then starts again at combo 1.
    /// </summary>
    private void FixedUpdate()
    {
        if (Globals.controlMode == Globals.ControlMode.TOUCH)
        {
            UpdateJoystick();
        }
        
        if (comboTimer > 0)
        {
            comboTimer -= Time.deltaTime;
            
            if (comboTimer < 0)
            {
                curCombo = 0;
                comboIndicatorActive = false;
                comboPanel.SetActive(false);
            }
        }
    }
    
    private void Update()
    {
        // Escape toggles pause during play; once the round is over it leaves for the menu instead.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (gameState == GameState.PLAYING)
            {
                pausePressed();
            }
            else
            {
                menuPressed();
            }
        }

        if (gameState == GameState.PLAYING)
        {
            // The countdown uses scaled time, so the near-zero timeScale set by pausing all but
            // freezes it.
            timeLeft -= Time.deltaTime;
            time_text.text = timeLeft.ToString("f1");

            // On timeout, coins from this stretch are banked and saved at once, so they are kept
            // even if the player leaves from the continue dialog. Zeroing curEarnedCoins means
            // playGameOver later banks only coins earned after a continue.
            if (timeLeft < 0)
            {
                gameState = GameState.GAME_OVER;
                continueDialog.SetActive(true);
                total_gems_text.text = Globals.totalGems.ToString();
                continueCostLabel.text = continueCost.ToString();
                Globals.totalMoney += curEarnedCoins;
                SaveManager.SaveMoney();
                curEarnedCoins = 0;
                // The popup ad follows after a 0.75 second delay in scaled time.
                StartCoroutine(waitAndShowAd());
            }
        }
    }

    /// <summary>
    /// Shows the final menu, and the free-coins button appears only if a rewarded video is ready.
    /// The best score is saved only when beaten; then any unbanked coins are added and the score is
    /// submitted to the leaderboard.
    /// </summary>
    private void playGameOver()
    {     
        buttonFreeCoins.SetActive(VideoAdManager.IsVideoAvailable());
        gameOverMenu.SetActive(true);

        if (score > Globals.yourBest)
        {
            Globals.yourBest = score;
            SaveManager.SaveScore();
        }
        
        Globals.totalMoney += curEarnedCoins;
	    SaveManager.SaveMoney();	
       
        final_score_text.text = score.ToString();
        // Shows the whole round's coin total, including coins already banked at earlier timeouts.
        final_earned_coins.text = totalEarnedCoins.ToString();

        PlayGameServices.submitScore(Globals.leaderBoardID, score);
    }

    private IEnumerator waitAndShowAd()
    {
        yield return new WaitForSeconds(0.75f);
        PopupAdManager.ShowPopupAd();
    }

    /// <summary>
    /// Falls back to a popup interstitial when the interstitial video is not ready.
    /// </summary>
    public void freePressed()
    {
        if (VideoAdManager.isIntVideoAvailable())
        {
            VideoAdManager.ShowIntVideo();
        }
        else
        {
            PopupAdManager.ShowPopupAd();
        }
    }

    /// <summary>
    /// Asks Chartboost to cache a new video right after showing one, so a later request can find
    /// one ready.
    /// </summary>
    public void freeVideoPressed()
    {
        VideoAdManager.ShowVideo();
        TPChartboostManager.CacheVideo();
    }

    /// <summary>
    /// Reloads through the Loader scene using the current level name. timeScale is global and
    /// persists across scene loads, so it is reset here in case the game was paused.
    /// </summary>
    public void restartPressed()
    {
        levelToLoad = Globals.curLevelName;
        Application.LoadLevel("Loader");
        Time.timeScale = 1.0f;
    }

    public void menuPressed()
    {
        levelToLoad = "Menu";
        Application.LoadLevel("Loader");
        Time.timeScale = 1.0f;
    }

    /// <summary>
    /// Toggles pause. The tiny timeScale almost stops every scaled-time timer here: the round
    /// clock, the combo timer and pop-up motion. Unpausing also re-arms shouldDisplayAd.
    /// resumePressed toggles the same flag, so it only works as resume while the game is paused.
    /// </summary>
    public void pausePressed()
    {
        isPaused = !isPaused;
        pauseMenu.SetActive(isPaused);
        
        if (isPaused)
        {
            Time.timeScale = 0.000001f;
        }
        else
        {
            Time.timeScale = 1.0f;
            Globals.shouldDisplayAd = true;
        }
    }

    public void resumePressed()
    {
        pausePressed();
    }


    /// <summary>
    /// Every hit scores through playWow first; an ambulance hit also shows a '+5 SEC' pop-up and
    /// extends the clock by 5 seconds.
    /// </summary>
    public void addScore(bool isAmbulance)
    {    
        playWow(isAmbulance);
        
        if (isAmbulance)
        {
            playPlusTime();
            timeLeft += 5;
        }
    }
    
    /// <summary>
    /// Mirrors InGameInputManager's touch state onto the two joystick sprites. Screen pixels are
    /// mapped to UI local coordinates by scaling with nguiCoeff and subtracting the screen size
    /// offsets.
    /// </summary>
    private void UpdateJoystick()
    {        
        if (gameState == GameState.GAME_OVER)
            return;
        
        if (inputManager.screenJoystickTouched == true)
        {
            // The border is placed only when the knob is first activated, so it stays at the touch
            // start point while the knob moves.
            if (!joystick.activeSelf)
            {
                joystick.SetActive(true);
                
                Vector3 borderPos = inputManager.screenJoystickStartPoint;
                borderPos.x = Globals.screenManager.nguiCoeff * borderPos.x - Globals.screenManager.screenWidthDiff;
                borderPos.y = Globals.screenManager.nguiCoeff * borderPos.y - Globals.screenManager.screenHeightDiff;
                borderPos.z = -1;
                transJoystickBorder.localPosition = borderPos;

                borderPos.x += 2;
            }

            if (!joystickBorder.activeSelf)
            {
                joystickBorder.SetActive(true);
            }
            
            // The knob follows the clamped point every call, so it stays within the range
            // InGameInputManager allows around the start point.
            Vector3 joyPos = inputManager.screenJoystickLimitedPoint;
            joyPos.x = Globals.screenManager.nguiCoeff * joyPos.x - Globals.screenManager.screenWidthDiff;
            joyPos.y = Globals.screenManager.nguiCoeff * joyPos.y - Globals.screenManager.screenHeightDiff;
            transJoystick.localPosition = joyPos;
        }
        else
        {
            if (joystick.activeSelf)
            {  
                joystick.SetActive(false);
            }
            
            if (joystickBorder.activeSelf)
            {  
                joystickBorder.SetActive(false);
            }
        }
    }



    /// <summary>
    /// Passes the single time label with no panel, so animateWow colours the label and moveWow
    /// fades it through the colour's alpha.
    /// </summary>
    public void playPlusTime()
    {
        animateWow(new Color(1.0f, 0.6f, 0.0f, 1.0f), wowText_Time, null, wowText_Time_Transform, "+5 SEC", 110);
    }

    public void playWow(bool isAmbulance)
    {

        // Each hit restarts the 2.7 second combo window and raises the combo; the combo panel
        // appears from the second hit on.
        comboTimer = 2.7f;
        curCombo++;

        comboText.text = curCombo + "x";


        if(curCombo > 1 && !comboIndicatorActive) {
            comboPanel.SetActive(true);
            comboIndicatorActive = true;
        }

        // Points are 100 per combo step, times 5 for an ambulance; coins are points divided by
        // 100, doubled with the upgrade. Example: the third hit of a combo on an ambulance gives
        // 100*3*5 = 1500 points and 15 coins, or 30 with double coins.
        int killCoeff = 100*curCombo;

        killCoeff *= isAmbulance ? 5 : 1;
        
        int numOfCoins = killCoeff/100;
        
        if(Globals.hasDoubleCoins) {
            numOfCoins *= 2;
        }
        
        totalEarnedCoins += numOfCoins;
        curEarnedCoins += numOfCoins;
        coins_text.text = totalEarnedCoins.ToString();
        
        score += killCoeff;
        score_text.text = score.ToString();
        
        // Advances to the next label set before animating, so the first hit in a scene uses set 1.
        curWowTextNo = (curWowTextNo+1)%3;
        
        animateWow(new Color(0.6f, 0.9f, 0.1f, 1.0f), wowTexts[curWowTextNo], null, wowTransforms[curWowTextNo], "+"+killCoeff, 20);
        // The coin pop-up passes its panel, so it is faded through panel alpha and keeps the
        // label's own colour.
        animateWow(new Color(1.0f, 0.6f, 0.0f, 1.0f), wowTextsCoins[curWowTextNo], wowPanelsCoins[curWowTextNo], wowPanelsCoins[curWowTextNo].transform, "+"+numOfCoins, 70);
    }
    
    /// <summary>
    /// Resets the pop-up to full opacity, puts it at x 0 and the given y, then starts a coroutine
    /// that raises it 120 units. With no panel, the label gets the colour, whose alpha of 1
    /// restores visibility; with a panel, the panel alpha is reset instead.
    /// </summary>
    private void animateWow(Color wowColor, UILabel wowLabel, UIPanel wowPanel, Transform wowTransform, string wowText, int yPos)
    {
        if(wowPanel == null && wowLabel != null)
        {
            wowLabel.text = wowText;
            wowLabel.color = wowColor;
        } else if(wowPanel != null && wowLabel != null) {
            wowPanel.alpha = 1.0f;
            wowLabel.text = wowText;
        }

        
        wowTransform.localPosition = new Vector3(wowTransform.localPosition.x, yPos, wowTransform.localPosition.z);
        wowTransform.localPosition = new Vector3(0, wowTransform.localPosition.y, wowTransform.localPosition.z);
        
        StartCoroutine(moveWow(wowTransform, wowLabel, wowPanel, 120, 0.2f));
    }

    /// <summary>
    /// The target y is fixed at the start. Each frame Translate moves the transform up by speed
    /// times deltaTime, and the remaining distance is re-measured from localPosition. Within 10
    /// units of the target, speed is divided by 1.02 per frame to ease in. Within 2 units the
    /// pop-up is parked and the loop ends. Opacity drops by 0.9 per second, on the label colour or
    /// on the panel.
    /// </summary>
    private IEnumerator moveWow(Transform wowTransform, UILabel curWowText, UIPanel curWowPanel, float amount, float speed)
    {
        float goTo = wowTransform.localPosition.y + amount;
        
        while(true)
        {
            if(amount < 10) {
                speed /= 1.02f;
            }
            
            if(amount < 2) {
                wowFinished(wowTransform);
                break;
            }
            
            wowTransform.Translate(0, speed*Time.deltaTime, 0);
            amount = goTo - wowTransform.localPosition.y;
            
            if(curWowPanel == null) {
                Color newColor = curWowText.color;
                newColor.a -= 0.9f*Time.deltaTime;
                curWowText.color = newColor;
            } else if(curWowPanel != null) {
                curWowPanel.alpha -= 0.9f*Time.deltaTime;
            }
            
            yield return null;
        }
    }

    /// <summary>
    /// Moves the pop-up to x 5000 instead of disabling it, so animateWow can reuse it by setting x
    /// back to 0.
    /// </summary>
    private void wowFinished(Transform wowTransform)
    {
        wowTransform.localPosition = new Vector3(5000, wowTransform.localPosition.y, wowTransform.localPosition.z);
    }

    private void selectEmptyWowText()
    {
    }

    /// <summary>
    /// Turns on double coins for later hits, saves it with the settings and hides the offer.
    /// </summary>
    public void purchaseSuccessNonConsumable(string id)
    {
        if (id == TPIAPManager.doublecoinsStr)
        {
            Globals.hasDoubleCoins = true;
            SaveManager.SaveSettings();
            buttonDoubleCoins.SetActive(false);
        }
    }

    /// <summary>
    /// A gem pack adds 3 gems and immediately retries the continue, which now spends the cost; e.g.
    /// 0 gems at cost 1 ends with 2 gems and a resumed round.
    /// </summary>
    public void purchaseSuccess(string id)
    {
        if (id == TPIAPManager.gems1xStr)
        {
            Globals.totalGems += 3;
            total_gems_text.text = Globals.totalGems.ToString();
            continueGamePressed();
        }
    }


    public void buyDoubleCoinsPressed()
    {
        TPIAPManager.PurchaseNonconsumableProduct(TPIAPManager.doublecoinsStr);
    }

    /// <summary>
    /// Spends gems when the balance covers the cost; otherwise it starts a gem purchase whose
    /// success event calls back into this method. The gem balance is persisted through SaveMoney.
    /// </summary>
    public void continueGamePressed()
    {
        if (Globals.totalGems - continueCost >= 0)
        {
            Globals.totalGems -= continueCost;
            SaveManager.SaveMoney();
            continueGame();
        }
        else
        {
            TPIAPManager.PurchaseConsumableProduct(TPIAPManager.gems1xStr);
        }
    }

    /// <summary>
    /// Declines the continue and finishes the round.
    /// </summary>
    public void skipPressed()
    {
        continueDialog.SetActive(false);
        playGameOver();
    }

    /// <summary>
    /// Restores a full 60 seconds and play; across continues the cost goes 1, 2, 3 and then stays
    /// at 3.
    /// </summary>
    private void continueGame()
    {
        continueDialog.SetActive(false);
        timeLeft = 60.0f;
        gameState = GameState.PLAYING;
        continueCost++;
        
        if (continueCost > 3)
        {
            continueCost = 3;
        }
    }

    /// <summary>
    /// Both video callbacks grant the same fixed reward of 50 coins.
    /// </summary>
    private void didCompleteAdcolonyVideoEvent(bool watchedFull)
    {      
        didCompleteRewardedVideoEvent(50);
    }

    private void didCompleteUnityAdsVideoEvent()
    {   
        Debug.Log(".............didCompleteUnityAdsVideoEvent........... ");
        didCompleteRewardedVideoEvent(50);
    }

    /// <summary>
    /// Adds the reward straight to saved money and hides the button so no further video can be
    /// requested from this screen. The label shows round coins plus the reward without changing
    /// totalEarnedCoins.
    /// </summary>
    private void didCompleteRewardedVideoEvent(int reward)
    {        
        buttonFreeCoins.SetActive(false);
        Globals.totalMoney += reward;
        
        SaveManager.SaveMoney();
        final_earned_coins.text = (totalEarnedCoins+reward).ToString();
    }

}
