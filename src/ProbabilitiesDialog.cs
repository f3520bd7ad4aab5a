/*
 * Fills in a table of item labels and their odds, then queues itself with DialogManager. Labels
 * come from LocalizationManager, with the amount passed as the single format argument, while the
 * percentages are fixed strings, not localized or computed, so changing the odds means editing
 * them here.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Probabilities dialog.
/// </summary>
public class ProbabilitiesDialog : Dialog<ProbabilitiesDialog>
{
	[SerializeField]
	private Text Title;
	
	[SerializeField]
	private Text UpgradePointsX1;
	
	[SerializeField]
	private Text UpgradePointsX1prob;
	
	[SerializeField]
	private Text UpgradePointsX2;
	
	[SerializeField]
	private Text UpgradePointsX2prob;
	
	[SerializeField]
	private Text UpgradePointsX3;
	
	[SerializeField]
	private Text UpgradePointsX3prob;
	
	[SerializeField]
	private Text UpgradePointsX10;
	
	[SerializeField]
	private Text UpgradePointsX10prob;
	
	[SerializeField]
	private Text Car;
	
	[SerializeField]
	private Text Carprob;
	
	[SerializeField]
	private Text Level;
	
	[SerializeField]
	private Text Levelprob;
	
	[SerializeField]
	private Text Coins50;
	
	[SerializeField]
	private Text Coins50prob;
	
	[SerializeField]
	private Text Coins75;
	
	[SerializeField]
	private Text Coins75prob;
	
	[SerializeField]
	private Text CharProbNotice;
	
	/// <summary>
	/// Prepare and queue this dialog.
	/// </summary>
	public void Show()
	{
		LocalizationManager Loc = LocalizationManager.Instance;
		
		UpgradePointsX1.text = Loc.GetFormattedString("x_upgrade_points", new string[]{"1"});
		UpgradePointsX2.text = Loc.GetFormattedString("x_upgrade_points", new string[]{"2"});
		UpgradePointsX3.text = Loc.GetFormattedString("x_upgrade_points", new string[]{"3"});
		UpgradePointsX10.text = Loc.GetFormattedString("x_upgrade_points", new string[]{"10"});
		
		Title.text = Loc.GetString("prob_for_items");
		Coins50.text = Loc.GetFormattedString("x_coins", new string[]{"50"});
		Coins75.text = Loc.GetFormattedString("x_coins", new string[]{"75"});
		Car.text = Loc.GetString("character");
		Level.text = Loc.GetString("arena");
		
		// The eight fixed percentages add up to exactly 100.00% (7.50 + 2.50 + 3.75 + 15.00 +
		// 43.75 + 18.75 + 6.25 + 2.50).
		Coins50prob.text = "7.50%";
		Coins75prob.text = "2.50%";
		Carprob.text = "3.75%";
		Levelprob.text = "15.00%";
		
		UpgradePointsX1prob.text = "43.75%";
		UpgradePointsX2prob.text = "18.75%";
		UpgradePointsX3prob.text = "6.25%";
		UpgradePointsX10prob.text = "2.50%";
		
		CharProbNotice.text = Loc.GetString("hightened_char_prob");

		// Each of the seventeen text fields is filled before the dialog is queued.
		DialogManager.Instance.QueueDialog(this);
	}

}
