/*
 * Fills a mission popup: it tints the background, sets the title, description and cost texts, sets
 * the header sprite and hands the mission id to MissionVideoQuery. Initialize runs these steps in
 * order, and each step dereferences its inspector reference directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewProgressionMissionPopup : MonoBehaviour
{
    [SerializeField] private GameObject Background;
    [SerializeField] private GameObject Title;
    [SerializeField] private GameObject Description;
    [SerializeField] private GameObject Requirements;
    [SerializeField] private Image Header;
    [SerializeField] private GameObject Cost;
    [SerializeField] private MissionVideoQuery QueryObject;

    /// <summary>
    /// Omitted arguments fall back to empty texts, a cost of 2, a null header sprite and mission id
    /// -1.
    /// </summary>
    public void Initialize(Color col, Sprite background = null, string title = "", string description = "", List<SportsNodeRequirement> requirements = null, Sprite header = null, int nodeCost = 2, int missionID = -1)
    {
        SetupBackground(col);
        SetupTexts(title, description, nodeCost);
        SetupRequirements(requirements);
        SetupHeader(header);
        QueryObject.SetId(missionID);
    }

    private void SetupBackground(Color col)
    {
        Background.GetComponent<Image>().color = col;
    }

    private void SetupTexts(string title="", string description="", int nodeCost = 2)
    {
        Title.GetComponent<Text>().text = title;
        Description.GetComponent<Text>().text = description;
        // The cost is shown as its integer text, for example 2 as "2".
        Cost.GetComponent<Text>().text = nodeCost.ToString();
    }

    private void SetupRequirements(List<SportsNodeRequirement> requirements = null)
    {

    }

    private void SetupHeader(Sprite header)
    {
        Header.sprite = header;
    }
}
