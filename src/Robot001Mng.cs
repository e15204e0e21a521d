/*
 * Builds a fixed branching quest dialogue at startup and opens it when the player enters the
 * trigger. Each chosen answer comes back to DialogueHandler, which asks the engine for the next
 * phrase by the current item's groupID and the answer index.
 */
using UnityEngine;

using VirtualTownEngine.DialogueEngineNS;

public class Robot001Mng : CustomTownHandler {

		// Use this for initialization
		void Start () 
		{
				base.dialogue = new SolidDialogue();
				  dialogue.CallBackFunc = new DlgCallbackFunction(this.DialogueHandler);
				
				  dialogue.DialogueName = "Robot on place, quest 001.";
				
				// The root phrase is shown first. Its answers 0, 1 and 2 each lead to one of the
				// next three phrases; for example, answer 1 runs Next(0,1), which lands on the
				// phrase whose answerOwner is 1.
				dialogue.AddItemWithAnswers("Привет! Можешь помочь?", 0, 0, -1,
				  new string [] {"Да", "Нет", "Отстань.. Некогда мне."});
				
				string mssg = "У меня пропала важная деталь! Я без нее не могу ходить. Как найдешь, приноси мне.. я буду тут.. никуда не денусь!";
				
				DialogueMember mbr = dialogue.AddItem(mssg, 1, 0, 0, "ммм.. Хорошо... Сейчас..");
				mbr.AddAnswer("ну вот еще..");
				mbr.AddAnswer("ладно. как она выглядит?");
				
				mbr = dialogue.AddItem("Да ладно тебе.. Помоги! Кто, если не ты??!", 1, 0, 1, "ммм.. Хорошо... Сейчас..");
				mbr.AddAnswer("ну вот еще..");
				mbr.AddAnswer("ладно. как она выглядит?");

				mbr = dialogue.AddItem("Ну.. ну.. Гцуп все видит, вспомнишь еще бедного робота!", 1, 0, 2, "ммм.. Ладно.. уговорил.. Где эта хрень?!");
				mbr.AddAnswer("Стой спокойно железяка, я тут за цветным металлом зашел..");
				mbr.AddAnswer("А!?? Я передумал! Прости пожалуйста!! Куда мне пойти?");
				mbr.AddAnswer("Пффф...");

				// Only answer 2 on a group 1 phrase reaches this one, because it is owned by group
				// 1 with answerOwner 2. Answers 0 and 1 find no match, so the talk ends.
				mbr = dialogue.AddItem("Ух, здорово!! Запчасть размером чуть больше пачки сигарет..", 2, 1, 2, "...");

				// Each later phrase has one answer at index 0 and is owned by the previous group,
				// so the talk walks straight on to the last phrase and then ends.
				mbr = dialogue.AddItem("У нее четыре патрубка и квазистазисная батарея в центре..", 3, 2, 0, "...");

				mbr = dialogue.AddItem("Ее утащил какой то пацан, когдя я разобрался для чистки!", 4, 3, 0, "Вот зараза!");

				mbr = dialogue.AddItem("У меня батареи разряжены! Поторопись... ДРУГ!!", 5, 4, 0, "Иду уже.. успокойся.");
				
		}
		
		// Update is called once per frame
		void Update () {
	
		}
		

    void OnTriggerEnter (Collider who) 
    {
        if (who.tag != "Player")
            return;
        // While a dialogue window is active, entering again does not reopen the dialogue and reset
        // the talk in progress.
        if(!TownMenager.mainTown.dlgSystem.isOpened)
           TownMenager.mainTown.dlgSystem.OpenDialogueWith(this.dialogue, who.gameObject.GetComponent<avatarMng>());
    }
    
    protected override void DialogueHandler(DialogueMember dlgItem, int answer)
    {
        if (dialogue.ItemsCount == 0 || dialogue.IndexOf(dlgItem) < 0)
            return; 
        
        if (dialogue.IndexOf(dlgItem) < dialogue.ItemsCount)
            TownMenager.mainTown.dlgSystem.Next(dlgItem.groupID, answer);
        else
            TownMenager.mainTown.dlgSystem.EndTalking(); 
    }
		

}
