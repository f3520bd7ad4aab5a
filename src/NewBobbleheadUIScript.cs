/*
 * Displays the messages chosen by NewBobbleheadManager as a panel that slides in and out. Init
 * starts CheckFTF, which polls the player's gamePhase each frame until it reaches 30 and shows the
 * first-time-flow message for each new phase, sliding out any current one first. ShowMessage
 * refuses while gamePhase is below 30, then asks the manager for the next rotating message.
 * CreateMessage picks a template by message type and fills its title, description, image and
 * buttons; the button handlers record shown counts, save, run the action and start Hide. Show and
 * Hide animate MessageContainer and raise the BobbleheadMessageShow and BobbleheadMessageHide
 * events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewBobbleheadUIScript : MonoBehaviour
{
    public delegate void BobbleheadMessageDelegate();

    /// <summary>
    /// Searched in order; the first template with a matching MessageType is used.
    /// </summary>
    [SerializeField] List<BobbleheadMessageUI> MessageTemplates;
    [SerializeField] AnimationCurve ShowCurve;
    [SerializeField] AnimationCurve HideCurve;
    [SerializeField] GameObject MessageContainer;

    public event BobbleheadMessageDelegate BobbleheadMessageShow;
    public event BobbleheadMessageDelegate BobbleheadMessageHide;
    
    /// <summary>
    /// Template of the last message created; kept after Hide so later code can deactivate it or
    /// wait on it.
    /// </summary>
    private BobbleheadMessageUI currentMessageUI;
    /// <summary>
    /// Set only by HideMessages, so ShowMessage can stop that slide-out before reusing the panel.
    /// </summary>
    private IEnumerator hideRoutine;
    private BobbleheadMessage currentMsg;
    private NewBobbleheadManager managerScript;
    /// <summary>
    /// True only after Show completes; MessageClickedFTF ignores taps while it is false.
    /// </summary>
    private bool animationFinished = false;
    private bool messageClicked = false;
    private bool messageDismissed = false;
    
    /// <summary>
    /// yMin is the vertical travel of the slide and yOffset is subtracted from every position, so
    /// with 200 and 10 the panel rests at -10 when shown and 190 when hidden.
    /// </summary>
    [SerializeField] private float yMin = 200;
    [SerializeField] private float yOffset = 10;

    /// <summary>
    /// Local copy of the player's gamePhase, kept up to date by CheckFTF; rotating messages stay
    /// blocked while it is below 30.
    /// </summary>
    private int gamePhase = -1;

    /// <summary>
    /// Starts the first-time-flow poll, which runs as a coroutine on this component.
    /// </summary>
    public IEnumerator Init()
    {
        Debug.Log("Bobblehead UI Init");
        StartCoroutine(CheckFTF());
        yield return null;
    }

    /// <summary>
    /// Caches the manager singleton on first use.
    /// </summary>
    private NewBobbleheadManager ManagerScript
    {
        get
        {
            if (managerScript == null)
            {
                managerScript = NewBobbleheadManager.Instance;
            }

            return managerScript;
        }
    }

    /// <summary>
    /// Returns true when a rotating message was found and its slide-in started.
    /// </summary>
    public bool ShowMessage()
    {
        if(gamePhase < 30)
        {
            return false;
        }
        
        currentMsg = null;
        messageClicked = false;
        messageDismissed = false;
        currentMsg = ManagerScript.GetBobbleMessage();

        if (currentMsg != null)
        {
            // A slide-out started by HideMessages would otherwise keep moving the container and
            // deactivate the panel after the new message appears.
            if (hideRoutine != null)
            {
                StopCoroutine(hideRoutine);
                currentMessageUI.MessageObject.SetActive(false);
            }
            CreateMessage();
            StartCoroutine(Show());
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same reset as ShowMessage but without the phase check or stopping a slide-out; the parameter
    /// shadows the field.
    /// </summary>
    private bool ShowFTFMessage(int gamePhase)
    {
        currentMsg = null;
        messageClicked = false;
        messageDismissed = false;
        currentMsg = ManagerScript.GetFTFBobbleMessage(gamePhase);

        if (currentMsg != null)
        {
            CreateMessage();
            StartCoroutine(Show());
            return true;
        }

        return false;
    }

    /// <summary>
    /// Does nothing unless a message and a template exist; the routine is stored so a later
    /// ShowMessage can stop it.
    /// </summary>
    public void HideMessages()
    {
        if (currentMsg != null && currentMessageUI != null)
        {
            hideRoutine = Hide();
            StartCoroutine(hideRoutine);
        }
    }

    /// <summary>
    /// Types with a template are looked up in MessageTemplates. Unique assigns none, so it reuses
    /// the previous currentMessageUI, as does a type with no matching template.
    /// </summary>
    private void CreateMessage()
    {
        if (currentMsg.MessageType == NewBobbleheadManager.BobbleheadMessageType.TitleDescriptionWith1Button || currentMsg.MessageType == NewBobbleheadManager.BobbleheadMessageType.TitleDescriptionAndImageWith1Button) 
        {
            //Set Template
            foreach (var t in MessageTemplates)
            {
                if (t.MessageType == currentMsg.MessageType)
                {
                    currentMessageUI = t;
                    break;
                }
            }
            
            SetupGenericMessage();
        }
        else if (currentMsg.MessageType == NewBobbleheadManager.BobbleheadMessageType.Unique)
        {
            SetupUniqueMessage();
        }
        else if(currentMsg.MessageType == NewBobbleheadManager.BobbleheadMessageType.FirstTimeFlow)
        {
            //Set Template
            foreach (var t in MessageTemplates)
            {
                if (t.MessageType == currentMsg.MessageType)
                {
                    currentMessageUI = t;
                    break;
                }
            }
            SetupFirstTimeFlowMessage();
        }
        // Activates whichever template is current, before Show slides it in.
        currentMessageUI.MessageObject.SetActive(true);
    }

    private void SetupUniqueMessage()
    {
        
    }

    private void SetupFirstTimeFlowMessage()
    {
        SetupFTFMessage();
    }

    /// <summary>
    /// Each part is found by child path and skipped if absent, so templates without an image or
    /// buttons still work.
    /// </summary>
    private void SetupGenericMessage()
    {
        LocalizationManager localizationManager = LocalizationManager.Instance;

        //Title
        Transform titleTransform = currentMessageUI.MessageObject.transform.Find("Title");
        if (titleTransform != null)
        {
            // Cross-promo titles come from GameManager rather than from localization.
            if (currentMsg.ParameterType == BobbleheadParameterType.ARCrosspromo)
            {
                titleTransform.GetComponent<Text>().text =
                    GameManager.Instance.CrosspromoARTitle;
            }
            else if (currentMsg.ParameterType == BobbleheadParameterType.DACrosspromo)
            {
                titleTransform.GetComponent<Text>().text =
                    GameManager.Instance.CrosspromoTitle;
            }
            else if (currentMsg.Title == string.Empty)
            {
                // An empty Title key hides the title object; the next branch shows it again for
                // messages that have a title.
                titleTransform.gameObject.SetActive(false);
            }
            else
            {
                titleTransform.gameObject.SetActive(true);
                // Replacement values, when present, are formatted into the localized string.
                if (currentMsg.TitleReplacements != null)
                {
                    titleTransform.GetComponent<Text>().text =
                        localizationManager.GetFormattedString(currentMsg.Title, currentMsg.TitleReplacements);
                }
                else
                {
                    titleTransform.GetComponent<Text>().text =
                        localizationManager.GetString(currentMsg.Title);
                }
            }
        }

        //Description
        Transform descriptionTransform = currentMessageUI.MessageObject.transform.Find("TextOffset/Description");
        if (descriptionTransform != null)
        {
            if (currentMsg.DescriptionReplacements != null)
            {
                descriptionTransform.GetComponent<Text>().text =
                    localizationManager.GetFormattedString(currentMsg.Description, currentMsg.DescriptionReplacements);
            }
            else
            {
                descriptionTransform.GetComponent<Text>().text = localizationManager.GetString(currentMsg.Description);
            }
        }
        //Image
        var imageTransform = currentMessageUI.MessageObject.transform.Find("Graphics/ImageMask/Image");
        if (imageTransform != null)
        {
            imageTransform.GetComponent<Image>().sprite = currentMsg.Image;
        }

        //Close Button
        var closeButtonTransform = currentMessageUI.MessageObject.transform.Find("CloseButton");
        if (closeButtonTransform != null)
        {
            // Templates are reused, so old listeners are removed first; otherwise each showing
            // adds another handler and one click runs them all.
            closeButtonTransform.GetComponent<Button>().onClick.RemoveAllListeners();
            closeButtonTransform.GetComponent<Button>().onClick.AddListener(MessageDismissed);
        }

        //Action1
        Transform ActionButtons = currentMessageUI.MessageObject.transform.Find("Buttons");
        if (ActionButtons != null)
        {
            // Only the first child of Buttons is wired.
            ActionButtons.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
            ActionButtons.GetChild(0).GetComponent<Button>().onClick.AddListener(MessageClicked);
        }
    }

    /// <summary>
    /// Fills a first-time-flow template like SetupGenericMessage, but without cross-promo titles
    /// and with the action button depending on ParameterData1.
    /// </summary>
    private void SetupFTFMessage()
    {
        LocalizationManager localizationManager = LocalizationManager.Instance;

        //Title
        Transform titleTransform = currentMessageUI.MessageObject.transform.Find("Title");
        if (titleTransform != null)
        {
            if (currentMsg.Title == string.Empty)
            {
                titleTransform.gameObject.SetActive(false);
            }
            else
            {
                titleTransform.gameObject.SetActive(true);
                if (currentMsg.TitleReplacements != null)
                {
                    titleTransform.GetComponent<Text>().text =
                        localizationManager.GetFormattedString(currentMsg.Title, currentMsg.TitleReplacements);
                }
                else
                {
                    titleTransform.GetComponent<Text>().text =
                        localizationManager.GetString(currentMsg.Title);
                }
            }
        }

        //Description
        Transform descriptionTransform = currentMessageUI.MessageObject.transform.Find("TextOffset/Description");
        if (descriptionTransform != null)
        {
            if (currentMsg.DescriptionReplacements != null)
            {
                descriptionTransform.GetComponent<Text>().text =
                    localizationManager.GetFormattedString(currentMsg.Description, currentMsg.DescriptionReplacements);
            }
            else
            {
                descriptionTransform.GetComponent<Text>().text = localizationManager.GetString(currentMsg.Description);
            }
        }
        //Image
        var imageTransform = currentMessageUI.MessageObject.transform.Find("Graphics/ImageMask/Image");
        if (imageTransform != null)
        {
            imageTransform.GetComponent<Image>().sprite = currentMsg.Image;
        }

        //Close Button
        var closeButtonTransform = currentMessageUI.MessageObject.transform.Find("CloseButton");
        if (closeButtonTransform != null)
        {
            closeButtonTransform.GetComponent<Button>().onClick.RemoveAllListeners();
            closeButtonTransform.GetComponent<Button>().onClick.AddListener(MessageDismissed);
        }

        //Action1
        Transform ActionButtons = currentMessageUI.MessageObject.transform.Find("Buttons");
        if (ActionButtons != null)
        {
            // Only "button" messages get an action button; others can be closed only with the
            // close button or by a phase change.
            if (currentMsg.ParameterData1 == "button")
            {
                ActionButtons.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
                ActionButtons.GetChild(0).GetComponent<Button>().onClick.AddListener(MessageClickedFTF);
                ActionButtons.gameObject.SetActive(true);
            }
            else
            {
                ActionButtons.gameObject.SetActive(false);
            }
        }
    }

    private void MessageClickedFTF()
    {
        // Hide sets the flag to false at once, so taps during the slide-in, or a second tap during
        // the slide-out, cannot advance the phase twice.
        if(!animationFinished)
            return;
        
        if (currentMsg.ParameterData2 == "tickets")
        {
            TicketCountUpdater.TicketsAddedFrom(Vector3.zero);
            // A "tickets" message grants 4 tickets.
            GameManager.Instance.PlayerData.tickets += 4;
        }

        // CheckFTF sees the new phase on its next frame; phase 5 becomes 6, and the message with
        // Id 6 is shown after this one slides out.
        GameManager.Instance.PlayerData.gamePhase += 1;
        AnalyticsManager.Instance.LogFirstTimeFlow(GameManager.Instance.PlayerData.gamePhase);

        // "end" jumps the phase to 30, which ends CheckFTF and lets ShowMessage run; the phase is
        // logged again at its final value.
        if (currentMsg.ParameterData2 == "end")
        {
            //Complete FTF
            GameManager.Instance.PlayerData.gamePhase = 30;
            GameManager.Instance.PlayerData.FirstTimeFlowDone = true;
            AnalyticsManager.Instance.LogFirstTimeFlow(GameManager.Instance.PlayerData.gamePhase);
        }
        GameManager.Instance.SaveGame();
        StartCoroutine(Hide());
    }

    /// <summary>
    /// Counts the message as shown, saves, then runs its action; the save happens before
    /// DoButtonStuff, which can open an external URL.
    /// </summary>
    private void MessageClicked()
    {
        messageClicked = true;        
        StartCoroutine(Hide());
        Debug.Log("Message Clicked");
        ManagerScript.UpdateShownMessage(currentMsg.Id);
        GameManager.Instance.SaveGameNow();
        ManagerScript.DoButtonStuff(currentMsg);
    }

    /// <summary>
    /// Dismissing also counts toward ShowNTimes, so a closed message leaves the rotation the same
    /// way a clicked one does.
    /// </summary>
    private void MessageDismissed()
    {
        messageDismissed = true;
        ManagerScript.UpdateShownMessage(currentMsg.Id);
        StartCoroutine(Hide());
        Debug.Log("Message Dismissed");
        GameManager.Instance.SaveGame();
    }

    /// <summary>
    /// Slides out without raising the shown count.
    /// </summary>
    private void MessageNotInteractedWith()
    {
        StartCoroutine(Hide());
        Debug.Log("Ignored Message");
    }

    private void OnDisable()
    {
    }

    /// <summary>
    /// Raises BobbleheadMessageShow, then eases the container down over 0.5 seconds as yMin *
    /// ShowCurve(1 - progress) - yOffset. With a linear curve, 200 and 10, it is at 90 after 0.25
    /// seconds, and it is snapped to -yOffset at the end.
    /// </summary>
    IEnumerator Show()
    {
        if (BobbleheadMessageShow != null)
        {
           BobbleheadMessageShow();
        }
        
        currentMessageUI.MessageObject.SetActive(true);
        float aniTime = 0f;
        float aniTimeTotal = 0.5f;
        float newY = 0f;
        Vector3 pos = MessageContainer.transform.localPosition;
        pos.y = newY;

        while (aniTime < aniTimeTotal)
        {
            animationFinished = false;
            newY = yMin * ShowCurve.Evaluate(1f - (aniTime / aniTimeTotal));
            aniTime += Time.deltaTime;
            pos.y = newY-yOffset;
            MessageContainer.transform.localPosition = pos;
            yield return null;
        }

        pos.y = 0-yOffset;
        MessageContainer.transform.localPosition = pos;
        animationFinished = true;
    }

    /// <summary>
    /// Mirror of Show using ShowCurve(progress); it ends at yMin - yOffset and deactivates the
    /// current template, which is read when the slide finishes.
    /// </summary>
    IEnumerator Hide()
    {
        if (BobbleheadMessageHide != null)
        {
            BobbleheadMessageHide();
        }
        
        float aniTime = 0f;
        float aniTimeTotal = 0.5f;
        float newY = 0f;
        Vector3 pos = MessageContainer.transform.localPosition;

        while (aniTime < aniTimeTotal)
        {
            animationFinished = false;
            newY = yMin * ShowCurve.Evaluate(aniTime / aniTimeTotal);
            aniTime += Time.deltaTime;
            pos.y = newY-yOffset;
            MessageContainer.transform.localPosition = pos;
            yield return null;
        }
        
        pos.y = yMin - yOffset;
        MessageContainer.transform.localPosition = pos;
        currentMessageUI.MessageObject.SetActive(false);
    }

    #region FirstTimeFlow

    /// <summary>
    /// Polls the saved gamePhase every frame until it reaches 30. On a change, a current message is
    /// slid out and the new phase's message is shown once the panel is inactive; otherwise it is
    /// shown at once. Afterwards all first-time-flow templates are hidden.
    /// </summary>
    IEnumerator CheckFTF()
    {
        while (gamePhase < 30)
        {
            if (gamePhase != GameManager.Instance.PlayerData.gamePhase)
            {
                gamePhase = GameManager.Instance.PlayerData.gamePhase;
                if (currentMsg != null)
                {
                    StartCoroutine(Hide());
                    StartCoroutine(ShowFTFMessageDelayed());
                }
                else
                {
                    ShowFTFMessage(gamePhase);
                }
            }
            
            yield return null;
        }

        HideFTFMessages();
    }

    /// <summary>
    /// Waits for Hide to deactivate the panel, so the next phase's content is not written into the
    /// panel while it slides out.
    /// </summary>
    IEnumerator ShowFTFMessageDelayed()
    {
        while (currentMessageUI.MessageObject.activeInHierarchy)
        {
            yield return null;
        }

        // Reads gamePhase now, so a phase that changed again while waiting is the one used.
        ShowFTFMessage(gamePhase);
    }

    /// <summary>
    /// Deactivates every first-time-flow template at once, without a slide.
    /// </summary>
    private void HideFTFMessages()
    {
        //Set Template
        foreach (var t in MessageTemplates)
        {
            if (t.MessageType == NewBobbleheadManager.BobbleheadMessageType.FirstTimeFlow)
            {
                t.MessageObject.SetActive(false);
            }
        }
    }

    #endregion
}
