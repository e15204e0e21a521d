using UnityEngine;
using VirtualTownEngine;
using VirtualTownEngine.DialogueEngineNS;

/// <summary>
/// Entrance to the rover mini-game: offers a ride and loads the crater scene if the player agrees.
/// </summary>
public class lunohodTrgMng : MonoBehaviour {
	public CustomTownObject townObject;
	public SolidDialogue dialogue;
	private avatarMng ava;
	// Use this for initialization
	void Start () {
		townObject = new TownBuilding(gameObject);
		townObject.LevelVisible = 0;
		townObject.QuestOwner = null;
		//make dialogue instance
		dialogue = new SolidDialogue();
		dialogue.CallBackFunc = new DlgCallbackFunction(DialogueHandler);
		dialogue.DialogueName = "Lunohod evange";
		dialogue.owner = townObject;
		DialogueMember dlgItem = dialogue.AddItem("Хочешь прокатиться на Луноходе 2?",0,0,-1,"Да", null);
		dlgItem.AddAnswer("Может быть потом...",-1);
		dlgItem.AddAnswer("Расскажите что внутри!!",-1);
		dlgItem = dialogue.AddItem("Внутри пример вложенной в здание города игры!\nВ ней ты сможешь прокатиться по поверхности луны на Луноходе 2.",1,0,2,"Поехали", null);
		dlgItem.AddAnswer("Нее.. в другой раз!",-1);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnTriggerEnter(Collider who)
	{
		if (who.tag == "Player") {
			ava = who.gameObject.GetComponent<avatarMng>();
			// GoInHole is set right before the crater scene loads. An entry with it set only
			// clears it, so no dialogue opens that time.
			if (! ava.GoInHole)
			{
				// Does not open a second dialogue while one is already showing.
				if (! TownMenager.mainTown.dlgSystem.isOpened)
				{
					TownMenager.mainTown.dlgSystem.OpenDialogueWith(dialogue, ava);
				}
			}
			else ava.GoInHole = false;
		}
	}
	//map for dialogue
	public void DialogueHandler(DialogueMember dlgItem, int answer)
	{	//если список не пуст и диалог существует в списке
		if(dialogue.ItemsCount == 0 || dialogue.IndexOf(dlgItem) < 0) return;
		if (dlgItem.groupID == 0)
		{	//if first item in dialogue
			// Answer indices follow the order the answers were added: 0 "Да", 1 "Может быть
			// потом...", 2 "Расскажите что внутри!!".
			if(answer == 1)
			{	//"Может быть потом..."
				//завершить
				TownMenager.mainTown.dlgSystem.EndTalking();			
			}
			else if (answer == 0) { 
				//"Да"
                //Activate scene
				ava.GoInHole = true;
				Application.LoadLevel("level_1_crater");
			}
			else if(dialogue.IndexOf(dlgItem) < dialogue.ItemsCount)		//если не конечный элемент диалога (из конечного выходи)	 
			{	//перейти к следующему диалогу (если есть) или завершить
				TownMenager.mainTown.dlgSystem.Next(dlgItem.groupID, answer);			
			}
			else
			{  //закончить общение если конечный элемент диалога
				TownMenager.mainTown.dlgSystem.EndTalking();
			}
		}
		else
		{
			// Second item: answer 0 ("Поехали") starts the game, and any other answer ends the
			// talk.
			if (answer == 0) { 
				//"Поехали"
                //Activate scene
				ava.GoInHole = true;
				Application.LoadLevel("level_1_crater");
			}else TownMenager.mainTown.dlgSystem.EndTalking();
		}
	}
}
