using UnityEngine;

using VirtualTownEngine.DialogueEngineNS;

/// <summary>
/// Answer button of the dialogue window: a click hands its phrase and answer number to the
/// dialogue's callback.
/// </summary>
public class AnswerClick : MonoBehaviour
{
	public DialogueMember dlgMember;
	public int dlgAnswerNumber;

	void OnClick ()
	{
		dlgMember.OwnerDlg.CallBackFunc(dlgMember, dlgAnswerNumber);
	}
}
