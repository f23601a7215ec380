/*
 * Runs a step-by-step survey panel. Each answer button adds a coded tag to result, and free-text
 * inputs add to reason. The button then calls ShowNextQuestion on one of several question arrays,
 * each with its own index, so repeated calls walk that array in order. After half a second it
 * hides the current question object and shows the next. Show stores the session time and opens the
 * panel; OnSendClick shows the activity indicator, hides the panel and schedules a quit.
 */
using UnityEngine;

public class SurveyPopup : MonoBehaviour
{
	public GameObject doneButton;
	public UIInput keywordInput;
	public UIInput suggestInput;
	public GameObject currentQuestion;
	public GameObject[] uninstallQuestionList;
	public GameObject[] keepQuestionList;
	public GameObject[] chPlaySellectQuestionList;
	public GameObject[] findoutSellectQuestionList;
	public GameObject[] suggestionSellectQuestionList;

	private int keepQuestionIndex;
	private int uninstallQuestionIndex;
	private int chPlaySellectQuestionIndex;
	private int findoutSellectQuestionIndex;
	private int suggestionSellectQuestionIndex;

	private string reason = string.Empty;
	private string result = string.Empty;
	private string sessionTime = string.Empty;

	private void ShowNextQuestion(ref GameObject[] questions, ref int index)
	{
		// Lambdas cannot capture ref parameters, so the array and index are copied into locals for
		// the delayed callback; the index moves on here, so the next call shows the next question.
		GameObject[] tempNextQuestions = questions;
		// Post-increment: with index 0 the callback shows questions[0] and the stored index
		// becomes 1. There is no bounds check, so each array needs an entry for every call that
		// advances it.
		int tempNextIndex = index++;
		// The coroutine runs on this component, so it stops if the panel is deactivated within the
		// half-second.
		StartCoroutine(Util.IDelayForSecond(0.5f, () =>
		{
			currentQuestion.SetActive(false);
			tempNextQuestions[tempNextIndex++].SetActive(true);
			// The element just activated becomes currentQuestion, so the next step hides it before
			// showing the following one.
			currentQuestion = tempNextQuestions[tempNextIndex - 1];
		}));
	}

	public void OnKeepGameSelect()
	{
		result += "KG:Yes_";
		ShowNextQuestion(ref this.keepQuestionList, ref this.keepQuestionIndex);
	}

	public void OnKeepGameOtherSelect()
	{
		result += "KG:Other_";
		ShowNextQuestion(ref this.keepQuestionList, ref this.keepQuestionIndex);
	}

	public void OnKeepGameDontKnownSelect()
	{
		result += "KG:DontKnow_";
		ShowNextQuestion(ref this.keepQuestionList, ref this.keepQuestionIndex);
	}

	public void OnUninstallGameSelect()
	{
		result += "KG:No_";
		ShowNextQuestion(ref this.uninstallQuestionList, ref this.uninstallQuestionIndex);
	}

	/// <summary>
	/// Reason answers advance keepQuestionList, sharing keepQuestionIndex with the keep-game
	/// answers.
	/// </summary>
	void OnReasonSelect()
	{
		ShowNextQuestion(ref this.keepQuestionList, ref this.keepQuestionIndex);
	}

	public void OnReasonGamePlayTooHardSelect()
	{
		result += "Re:TooHard_";
		OnReasonSelect();
	}

	public void OnReasonGamePlayTooEasySelect()
	{
		result += "Re:TooEasy_";
		OnReasonSelect();
	}

	public void OnReasonBadControlSelect()
	{
		result += "Re:BadControl_";
		OnReasonSelect();
	}

	public void OnReasonBadGraphicSelect()
	{
		result += "Re:BadGraphic_";
		OnReasonSelect();
	}

	public void OnReasonOtherSelect()
	{
		result += "Re:Other_";
		OnReasonSelect();
	}

	public void OnCHPlaySearchSelect()
	{
		result += "Fi:Search_";
		ShowNextQuestion(ref this.chPlaySellectQuestionList, ref this.chPlaySellectQuestionIndex);
	}

	public void OnFindoutRecommendSelect()
	{
		result += "Fi:Recommended_";
		OnFindOutQuestionSelect();
	}

	public void OnFindoutShareSelect()
	{
		result += "F:Share_";
		OnFindOutQuestionSelect();
	}

	public void OnFindoutSamilarSelect()
	{
		result += "F:Similar_";
		OnFindOutQuestionSelect();
	}

	public void OnFindoutOtherSelect()
	{
		result += "F:Other_";
		OnFindOutQuestionSelect();
	}

	void OnFindOutQuestionSelect()
	{
		ShowNextQuestion(ref this.findoutSellectQuestionList, ref this.findoutSellectQuestionIndex);
	}

	public void OnTypeKeywordInputChange()
	{
		doneButton.SetActive(true);
	}

	public void OnDoneClick()
	{
		reason += "Keyword:" + keywordInput.value;
		// Shares findoutSellectQuestionIndex with the find-out answers, so it shows whichever
		// find-out question comes next.
		ShowNextQuestion(ref this.findoutSellectQuestionList, ref this.findoutSellectQuestionIndex);
	}

	public void OnNextClick()
	{
		reason += "_Feedback:" + suggestInput.value;
		ShowNextQuestion(ref this.suggestionSellectQuestionList, ref this.suggestionSellectQuestionIndex);
	}

	public void OnSendClick()
	{
		Util.ShowIndicator();

		// Invoke looks up QuitGame by its name string, so renaming that method stops the quit
		// without a compile error.
		Invoke("QuitGame", 2);
		Hide();
	}

	void QuitGame()
	{
		Application.Quit();
	}

	public void Show(string sessionTime)
	{
		SoundManager.Instance.PlaySfx("click");
		this.sessionTime = sessionTime;

		gameObject.SetActive(true);
	}

	public void Hide()
	{
		SoundManager.Instance.PlaySfx("click");
		gameObject.SetActive(false);
	}
}
