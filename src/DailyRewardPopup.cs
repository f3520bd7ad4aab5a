/*
 * Shows a five-day daily reward strip and pays out the current day's reward. Init must run before
 * the popup is enabled: it sets the day, lays out the correct panel with labels and
 * past/current/future visuals, and marks the popup initialised. OnEnable then schedules
 * GiveReward, which pays coins with a particle effect, or on every fifth day a random locked item
 * followed by sliding in the next five days. RewardAnimationFinished reveals the countdown timer
 * and spin button and starts a per-second countdown. OnDisable stops coroutines, resets the panel
 * positions and clears the initialised flag, so Init is needed again before the next showing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class DailyRewardPopup : PopupBase
{
    private class RewardItem
    {
        public Utils.ItemType itemType;
        public int id;
        public RewardItem(Utils.ItemType itemType, int id)
        {
            this.itemType = itemType;
            this.id = id;
        }
    }

    public GameObject closeButton;

    public GameObject[] spinLights;
    public ParticleSystem[] sparkles;
    public GameObject timeUntilRewardObj;
    public GameObject spinButton;
    public GameObject exclamationBubble;

    public GameObject firstSetOfDaysPanel;
    public GameObject nextSetOfDaysPanel;
    public GameObject nextSetOfDaysAnimatedPanel;

    public GameObject flyingCoinsParticleSystemObj;

    public Sprite bgPastDay;
    public Sprite bgCurrentDay;
    public Sprite bgFutureDay;

    public Sprite underGlowCurrentDay;

    private GameObject _activeSetOfDays;
    private Text _timeUntilRewardLabel;
    private int _state = 0; // 0 = spinning lights showing, 1 = rewarding coins, 2 = done rewarding
    /// <summary>
    /// Absolute reward day counted from 1, as opposed to _dayIndex, which is its 0-4 position in
    /// the visible panel.
    /// </summary>
    private int _day = 0;
    private int _dayIndex = 0;
    private DateTime _nextRewardTime;
    private bool _initialized = false;
    private int _clicksOnImageAreacount = 0;
    private bool _showingBubble = false;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        _timeUntilRewardLabel = timeUntilRewardObj.transform.Find("Label").GetComponent<Text>();
    }

    protected override void OnEnable()
    {
        // Without a preceding Init the popup only shows, and no reward is scheduled.
        if (!_initialized)
        {
            return;
        }
        
        base.OnEnable();

        flyingCoinsParticleSystemObj.SetActive(false);
        closeButton.SetActive(true);
        // Short delay before paying out; Invoke calls it by its method name.
        Invoke("GiveReward", 0.65f);

    }

    protected override void OnDisable()
    {
        if (!_initialized)
        {
            return;
        }

        base.OnDisable();
        base.StopAllCoroutines();
        _showingBubble = false;

        // Reset positions
        var pos = firstSetOfDaysPanel.GetComponent<RectTransform>().anchoredPosition;
        // Puts both static panels back at x=0 and the animated panel back at its starting x of
        // 455, ready for the next slide-in.
        firstSetOfDaysPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, pos.y);

        pos = nextSetOfDaysPanel.GetComponent<RectTransform>().anchoredPosition;
        nextSetOfDaysPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, pos.y);

        pos = nextSetOfDaysAnimatedPanel.GetComponent<RectTransform>().anchoredPosition;
        nextSetOfDaysAnimatedPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(455, pos.y);

        _initialized = false;
    }

    public void Init(int day, DateTime nextRewardTime)
    {

        // Ignored while a payout is running, so the day cannot change mid-animation.
        if (_state == 1) // is currently giving coins
        {
            return;
        }

        _day = day;
        _nextRewardTime = nextRewardTime.Copy();
        closeButton.SetActive(false);
        timeUntilRewardObj.SetActive(false);
        spinButton.SetActive(false);
        exclamationBubble.SetActive(false);

        HideSpinLights();
        HideSparkles();

        SelectActiveSetOfDays(_day);
        // Finds the first day of the five-day window: day 7 gives basis 1, rest 2, so the window
        // is 6-10; day 10 gives basis 2, rest 0, so firstDay 11 is pulled back to 6, since a fifth
        // day ends its own window.
        int basis = day / 5;
        int rest = day % 5;

        int firstDay = basis * 5 + 1;
        
        if (basis > 0 && rest == 0)
        {
            firstDay -= 5;
        }

        GameObject[] days = GetDaysFromPanel(_activeSetOfDays);
        SetRunningDayLabels(days, firstDay);
        SetRunningRewardLabels(days, firstDay);

        
        // Position within the window: day 7 gives index 1, while a multiple of five has rest 0,
        // which gives -1 and is mapped to the last slot, 4.
        _dayIndex = rest - 1;
        if (_dayIndex == -1)
        {
            _dayIndex = 4;
        }

        // Activate day indicators and set background sprite
        for (int i = 0; i < days.Length; i++)
        {
            // Each day cell must have BaseImage, Glow and CheckMark children; past days get a
            // checkmark and sparkles, and the current day gets the glow and its spin light.
            Image baseImage = days[i].transform.Find("BaseImage").GetComponent<Image>();
            Image glowImage = days[i].transform.Find("Glow").GetComponent<Image>();
            Image checkmarkImage = days[i].transform.Find("CheckMark").GetComponent<Image>();
            glowImage.enabled = false;
            checkmarkImage.enabled = false;

            if (i < _dayIndex)  // Past days
            {
                baseImage.sprite = bgPastDay;
                checkmarkImage.enabled = true;
                sparkles[i].enableEmission = true;
            }
            else if (i == _dayIndex)    // Current day
            {
                baseImage.sprite = bgCurrentDay;
                glowImage.enabled = true;
                glowImage.sprite = underGlowCurrentDay;
                spinLights[i].SetActive(true);
            }
            else if (i > _dayIndex)    // Future days
            {
                baseImage.sprite = bgFutureDay;
            }
        }

        _initialized = true;
    }

    private void SetRunningDayLabels(GameObject[] days, int firstDay)
    {
        for (int i = 0; i < days.Length; i++)
        {
            Text txt = days[i].transform.Find("DayLabel").GetComponent<Text>();
            txt.text = (firstDay + i).ToString();
        }
    }

    private void SetRunningRewardLabels(GameObject[] days, int firstDay)
    {
        for (int i = 0; i < days.Length; i++)
        {
            Text txt = days[i].transform.Find("RewardLabel").GetComponent<Text>();
            int reward = GetRewardAmount(firstDay + i);

            // -1 marks an item day, which is labelled "?" instead of a coin amount.
            if (reward == -1)
            {
                txt.text = "?";
            }
            else
            {
                txt.text = reward.ToString();
            }
        }
    }

    private System.Collections.IEnumerator UpdateTimeField()
    {
        while (true)
        {
            DateTime timeNow = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
            
            TimeSpan timeUntilReward; 
            // A reward time already in the past is clamped to zero rather than shown as negative.
            if (DateTime.Compare(_nextRewardTime, timeNow) == -1)
            {
                timeUntilReward = TimeSpan.Zero;
            }
            else
            {
                timeUntilReward = _nextRewardTime - timeNow;
            }

            string textPart = SingletonBase<LocalizationManager>.Instance.GetString("next_reward_in");
            // Formats the remaining span as HH:mm:ss by turning its ticks into a DateTime.
            string timePart = (new DateTime(timeUntilReward.Ticks)).ToString("HH:mm:ss");
            _timeUntilRewardLabel.text = textPart + " " + timePart;
            // Refreshes once per second until OnDisable stops all coroutines.
            yield return new WaitForSeconds(1f);
        }
    }

    private void GiveReward()
    {
        _state = 1;
        GameObject[] days = GetDaysFromPanel(_activeSetOfDays);

        int coinsReward = GetRewardAmount(_day);

        // Item day: the win popup stays up for 3 seconds, after which the next window slides in
        // and the reward is marked finished.
        if (coinsReward == -1)  // day is x5
        {
            float popupShowDuration = 3f;
            TryGiveRewardItem(popupShowDuration);
            Invoke("SlideInNextSetOf5Days", popupShowDuration);
            Invoke("RewardAnimationFinished", 3f);
        }
        else
        {
            var playerData = SingletonBase<GameManager>.Instance;
            playerData.PlayerData.coins += coinsReward;
            SingletonBase<GameManager>.Instance.GotIncomeFromSource(coinsReward, "daily reward");

            // Coins fly from the current day's cell, and the finish step waits for the particle
            // duration plus half a second.
            flyingCoinsParticleSystemObj.transform.position = days[_dayIndex].GetComponent<RectTransform>().position;
            ParticleSystem particleSystem = flyingCoinsParticleSystemObj.GetComponent<ParticleSystem>();
            flyingCoinsParticleSystemObj.SetActive(true);
            particleSystem.Play();

            Invoke("RewardAnimationFinished", particleSystem.duration + 0.5f);
        }
    }

    private void RewardAnimationFinished()
    {
        // The guard makes a second call a no-op once the reward has finished.
        if (_state == 2)
        {
            return;
        }

        Invoke("ShowTimer", 0.3f);
        Invoke("ShowSpinButton", 0.6f);
        GameObject[] days = GetDaysFromPanel(_activeSetOfDays);
        Image checkmarkImage = days[_dayIndex].transform.Find("CheckMark").GetComponent<Image>();
        checkmarkImage.enabled = true;

        // StartCoroutine fails on an inactive object, so the countdown only starts if the popup is
        // still shown.
        if (this.gameObject.activeSelf)
        {
            StartCoroutine(UpdateTimeField());
        }

        _state = 2;
    }

    private void ShowTimer()
    {
        timeUntilRewardObj.SetActive(true);
    }

    private void ShowSpinButton()
    {
        spinButton.SetActive(true);
    }

    private void ShowExitButton()
    {
        closeButton.SetActive(true);
    }

    public void OnClickExit()
    {
        _state = 0;
        this.gameObject.SetActive(false);
    }

    public void OnClickCasino()
    {
        OnClickExit();
        MenuHandlerScript.TransitionToNextScreen(Utils.Menus.Casino);
    }

    public void OnClickImageArea()
    {
        if (_state == 2)    // only works when rewarding is done
        {
            ++_clicksOnImageAreacount;

            // Every third click after the reward is done shows the bubble and resets the count.
            if (_clicksOnImageAreacount > 2)
            {
                _clicksOnImageAreacount = 0;
                StartCoroutine(ShowExclamationBubble());
            }
        }
    }

    private void SelectActiveSetOfDays(int day)
    {
        firstSetOfDaysPanel.SetActive(false);
        nextSetOfDaysPanel.SetActive(false);
        nextSetOfDaysAnimatedPanel.SetActive(false);

        // Days 1-5 use the first panel, and any later day uses the reusable "next" panel.
        if (day <= 5)
        {
            _activeSetOfDays = firstSetOfDaysPanel;
        }
        else
        {
            _activeSetOfDays = nextSetOfDaysPanel;
        }

        _activeSetOfDays.SetActive(true);
    }

    private IEnumerator ShowExclamationBubble()
    {
        // Prevents overlapping shows while the 3-second bubble is up.
        if (_showingBubble)
        {
            yield break;
        }

        _showingBubble = true;
        exclamationBubble.SetActive(true);
        var animator = exclamationBubble.GetComponent<Animator>();
        animator.SetTrigger("Show");
        yield return new WaitForSeconds(3f);
        animator.SetTrigger("Hide");
        _showingBubble = false;
    }

    private void SlideInNextSetOf5Days()
    {        
        GameObject[] daysInNextPanel = GetDaysFromPanel(nextSetOfDaysAnimatedPanel);
        // Labels the incoming panel from the day after the current one: after day 10 it shows days
        // 11-15.
        SetRunningDayLabels(daysInNextPanel, _day + 1);
        SetRunningRewardLabels(daysInNextPanel, _day + 1);

        nextSetOfDaysAnimatedPanel.SetActive(true);
        nextSetOfDaysAnimatedPanel.GetComponent<Animator>().SetTrigger("SlideIn");

        _activeSetOfDays.GetComponent<Animator>().SetTrigger("SlideOut");       
    }

    #region helper methods

    private GameObject[] GetDaysFromPanel(GameObject panel)
    {
        // The panel must have children Day1 to Day5; their order sets indices 0-4, which also
        // index spinLights and sparkles.
        GameObject[] days = new GameObject[5];
        var root = panel.transform;
        days[0] = root.Find("Day1").gameObject;
        days[1] = root.Find("Day2").gameObject;
        days[2] = root.Find("Day3").gameObject;
        days[3] = root.Find("Day4").gameObject;
        days[4] = root.Find("Day5").gameObject;
        return days;
    }

    private int GetRewardAmount(int day)
    {
        // Every fifth day gives an item instead of coins and returns -1 as the marker.
        if (day % 5 == 0)
        {
            return -1;
        }

        // Coins rise from 100 to 250 over days 1-4 and from 300 to 375 over days 6-9, and every
        // later non-fifth day pays 400, for example day 12.
        switch (day)
        {
            case 1:
                return 100;
            case 2:
                return 150;
            case 3:
                return 200;
            case 4:
                return 250;
            case 6:
                return 300;
            case 7:
                return 325;
            case 8:
                return 350;
            case 9:
                return 375;
            default:
                return 400;
        }
    }

    private void TryGiveRewardItem(float popupShowDuration)
    {
        // Only items that the slot machine unlocks and that are still locked are candidates.
        HashSet<int> lockedCars = SingletonBase<GameManager>.Instance.GetLockedItems(Utils.ItemType.Car, Utils.UnlockedBy.SlotMachine);
        HashSet<int> lockedHelmets = SingletonBase<GameManager>.Instance.GetLockedItems(Utils.ItemType.Helmet, Utils.UnlockedBy.SlotMachine);
        HashSet<int> lockedLevels = SingletonBase<GameManager>.Instance.GetLockedItems(Utils.ItemType.Level, Utils.UnlockedBy.SlotMachine);

        int total = lockedCars.Count + lockedHelmets.Count + lockedLevels.Count;
        if (total == 0)
        {
            // everything is already unlocked: give coins instead
            Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.TextWithCoinShowerPopup);
            var playerData = SingletonBase<GameManager>.Instance;
            playerData.PlayerData.coins += 500;
            SingletonBase<GameManager>.Instance.GotIncomeFromSource(500, "daily reward");
            popup.Init("500", SingletonBase<LocalizationManager>.Instance.GetString("youve_already_unlocked"), string.Empty, string.Empty, string.Empty, null, Vector2.zero, null, null, 2f);
            MenuHandlerScript.ShowPopup(popup);
            return;
        }

        int[] cars = new int[lockedCars.Count];
        int[] helmets = new int[lockedHelmets.Count];
        int[] levels = new int[lockedLevels.Count];

        lockedCars.CopyTo(cars);
        lockedHelmets.CopyTo(helmets);
        lockedLevels.CopyTo(levels);

        List<RewardItem> itemsPool = new List<RewardItem>();
        foreach (int car in cars)
        {
            itemsPool.Add(new RewardItem(Utils.ItemType.Car, car));
        }
        foreach (int helmet in helmets)
        {
            itemsPool.Add(new RewardItem(Utils.ItemType.Helmet, helmet));
        }
        foreach (int level in levels)
        {
            itemsPool.Add(new RewardItem(Utils.ItemType.Level, level));
        }

        // choose random item
        RewardItem rewardItem = itemsPool[UnityEngine.Random.Range(0, itemsPool.Count)];

        // give reward item
        SingletonBase<GameManager>.Instance.AddItemToPlayersCollection(rewardItem.itemType, rewardItem.id);

        // show win popup
        Sprite prizeSprite = null;
        // Only cars and levels set a sprite, so a helmet prize leaves prizeSprite null and no win
        // popup is shown.
        string prizeText = string.Empty;
        Vector2 prizeScale = new Vector2(2, 2);
        if (rewardItem.itemType == Utils.ItemType.Car)
        {
            prizeSprite = CasinoMenu.GetThumbSprite(CasinoMenu.Prize.Car, rewardItem.id);
            prizeText = CasinoMenu.GetPrizeName(CasinoMenu.Prize.Car, rewardItem.id);
        }
        else if (rewardItem.itemType == Utils.ItemType.Level)
        {
            prizeSprite = CasinoMenu.GetThumbSprite(CasinoMenu.Prize.Level, rewardItem.id);
            prizeText = CasinoMenu.GetPrizeName(CasinoMenu.Prize.Level, rewardItem.id);
            prizeScale = new Vector2(1, 1); // level is larger than others, so use smaller scale
        }

        if (prizeSprite != null)
        {
            Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.WinPopup);
            popup.Init(SingletonBase<LocalizationManager>.Instance.GetString("you_got"), SingletonBase<LocalizationManager>.Instance.GetString(prizeText), string.Empty, string.Empty, string.Empty, prizeSprite, prizeScale, null, null, popupShowDuration);
            MenuHandlerScript.ShowPopup(popup);
        }
    }

    private void HideSpinLights()
    {
        for (int i = 0; i < spinLights.Length; ++i)
        {
            spinLights[i].SetActive(false);
        }
    }

    private void HideSparkles()
    {
        for (int i = 0; i < sparkles.Length; ++i)
        {
            sparkles[i].enableEmission = false;
        }
    }

    #endregion
}
