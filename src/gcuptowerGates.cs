using UnityEngine;
using VirtualTownEngine;
using VirtualTownEngine.DialogueEngineNS;

/// <summary>
/// Building entrance: when the player walks in, it opens a three-step dialogue owned by this
/// building.
/// </summary>
public class gcuptowerGates : MonoBehaviour {
	public SolidDialogue dlgInstance;
	public TownBuilding townObj;
	// Use this for initialization
	void Start () {	//задать таун объект
		townObj = new TownBuilding(gameObject);
		//задать диалог
		dlgInstance = new SolidDialogue();
		dlgInstance.DialogueName = "Задние врата башни гцуп";
		dlgInstance.owner = townObj;
		dlgInstance.CallBackFunc = new DlgCallbackFunction(DlgHandler);
		DialogueMember dlgItm = dlgInstance.AddItemWithAnswers("Войти?",0,0,-1,"Конечно!","Нуу.. я не знаю..");
		dlgItm = dlgInstance.AddItemWithAnswers("Знаешь пароль?",1,0,0,"Да","Какой еще пароль?!","Это ФСБ, откройте!");
		dlgItm = dlgInstance.AddItemWithAnswers("Какой?",2,1,0,"Password","\"Потому что гладиолус\"","Слоны идут на север","Я админ!!");
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnTriggerEnter(Collider who)
	{
		// Only colliders tagged "Player" start the talk. The avatarMng is read from that same
		// object.
		if (who.tag == "Player") { //заговорить
			TownMenager.mainTown.dlgSystem.OpenDialogueWith(dlgInstance, who.gameObject.GetComponent<avatarMng>());	
		}
	}
	//обработчик диалога
	public void DlgHandler(DialogueMember dlgMbr, int nomAnsw)
	{	//проверка и выход если из не бильщого диалога или такого не существует в данном диалоге 
		// Ignores callbacks when this dialogue is empty or the item belongs to some other
		// dialogue.
		if(dlgInstance.ItemsCount == 0 || dlgInstance.IndexOf(dlgMbr) < 0) return; //выход если из не бильщого диалога или не существует в данном диалоге
		if(dlgInstance.IndexOf(dlgMbr) < dlgInstance.ItemsCount)	//если не конечный элемент диалога (из конечного выходи)	 
		{	//перейти к следующему диалогу (если есть) или завершить
			// Passes the item's group and the chosen answer index to the dialogue system, which
			// picks the next step.
			TownMenager.mainTown.dlgSystem.Next(dlgMbr.groupID, nomAnsw);			
		}
		else
		{  //закончить общение если конечный элемент диалога
			TownMenager.mainTown.dlgSystem.EndTalking();
		}
	}
}
