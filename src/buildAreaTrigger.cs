using UnityEngine;

using VirtualTownEngine;
using VirtualTownEngine.DialogueEngineNS;
using VirtualTownEngine.QuestSystem;

public class buildAreaTrigger : MonoBehaviour 
{
    public TownBuilding      townObject ;                         // Инфо-объект строения...
    public SolidDialogue     dialogue;                           // reference to dialogue with buyer...
    public GameObject        areaForBuild ;                       // Объект игры (участок покупки).          
    
    private Citizen   tekCitizen;                                  // текущий активный горожанин...
    private bool              uploading ;                          // загружается...
		
		// Use this for initialization
		void Start () 
		{
        // Данные по участку для постройки.
        townObject = new TownBuilding(areaForBuild, null);
        // The builder is cleared here so that a purchase sets it later.
        townObject.Builder = null;
        
      // Данные диалога. 
        this.dialogue = new SolidDialogue();
				this.dialogue.DialogueName = "Застройка 1";
				this.dialogue.CallBackFunc = new DlgCallbackFunction(this.DialogueHandler);
				this.dialogue.owner = this.townObject ;
  				
				// Answer 0, "Беру...", buys the plot in DialogueHandler; answer 1 advances through
				// Next.
				DialogueMember mbr = dialogue.AddItem("Участок свободен.", 0, 0, -1, "Беру...");
				mbr.AddAnswer("Пойду еще посмотрю...");
                
                // The follow-up is reached through answer 1, "Пойду еще посмотрю...", on group 0.
                mbr = dialogue.AddItem("Выбери ответ \"Беру...\" и будет тебе счатье!",    1, 0, 1, "Аааа... Беру!") ;

             
                
    }

		// Update is called once per frame
		void Update () {
	
		}
		
		void OnTriggerEnter (Collider who) 
		{
		    if (who.tag == "Player") 
		    {
		        avatarMng ava = who.gameObject.GetComponent<avatarMng>();
		        // Assumes any "Player" object has avatarMng; otherwise this throws.
		        this.tekCitizen = ava.CitizenMember;
		        
		        // запуск диалогового компонента.
		        if(!TownMenager.mainTown.dlgSystem.isOpened)
		           TownMenager.mainTown.dlgSystem.OpenDialogueWith(this.dialogue, ava);
		    }
		}
  
  /// <summary>
  /// Обработка ответов на реплики диалога...
  /// </summary>
  private void DialogueHandler(DialogueMember dlgItem, int answer)
  {
      if (dialogue.ItemsCount == 0 || dialogue.IndexOf(dlgItem) < 0)
          return; 
      
      switch (answer)
      {
          case 0 :
             // Первый ответ - приобрести участок, соответственно выход из диалога и открытие диалога застройки...
				      TownMenager.mainTown.dlgSystem.EndTalking();
				      TownMenager.OpenBuildingDlg(this.tekCitizen, this.townObject);
              return ;
          default :
             // IndexOf is always below ItemsCount here, so every other answer advances.
             if (dialogue.IndexOf(dlgItem) < dialogue.ItemsCount)
					      TownMenager.mainTown.dlgSystem.Next(dlgItem.groupID, answer);
				      else
					      TownMenager.mainTown.dlgSystem.EndTalking(); 
             break;
      }


  }
    
  public void OnBuildingEnd() 
  {
  }
}
