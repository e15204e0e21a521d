using UnityEngine;

using VirtualTownEngine.DialogueEngineNS; 

/// <summary>
/// Dialogue engine for RenvoRix town.
/// </summary>
public class DialogueEngine : MonoBehaviour 
{
	/// <summary>
    /// Dialogue state 
    /// </summary>
    private bool fOpened ;
		/// <summary>
		/// Dialogue currently shown; null while the window is closed and after every Nulling.
		/// </summary>
		private SolidDialogue fDialogue;
		
		/// <summary>
		/// Last phrase added to the main table; Next uses its position in fDialogue to search
		/// forward for the reply.
		/// </summary>
		private DialogueMember tekItem;
    /// <summary>
    /// Avatar whose control is locked while talking; it is cast to avatarMng, so any other
    /// MonoBehaviour passed in throws on open and close.
    /// </summary>
    private MonoBehaviour incomeAvatar; 

    private UITable mainTable ;
    private UITable answTable ;

    /// <summary>
    /// Counter used only to give main-table rows unique names; Initialize and Nulling reset it to
    /// zero.
    /// </summary>
    private int tekCol = 0;


    /// <summary>
    /// Рабочие области компонента
    /// </summary>
    public UIWidget dlgWindow; 
    public GameObject dlgItemPictPrf;
    public GameObject dlgItemEasyPrf;
    public GameObject answerPrf;
 
 	public string Invider;
    
    /// <summary>
    /// Is open any dialog?
    /// </summary>
    /// <value><c>true</c> if this instance is opened; otherwise, <c>false</c>.</value>
    public bool isOpened
    {
        get
        {
            // Open state follows only the window's active flag, so a window left active with no
            // dialogue still reports open.
            if (this.dlgWindow == null)
                return false;
            if (this.dlgWindow.gameObject.activeSelf)
                return true;
            return false;    
        }
    }
    
    void Awake() 
    {
       // Registers itself as the town's single dialogue system; this relies on TownMenager.Awake
       // having already set mainTown.
       TownMenager.mainTown.dlgSystem = this ;
    }
    
    // Update is called once per frame
    void Update() 
    {
    }

    
    /// <summary>
    /// Открыть диалоговую систему с заданным диалогом.
    /// </summary>
		public void OpenDialogueWith(SolidDialogue sDialogue, MonoBehaviour incomAvat = null)
		{
				// A null dialogue returns early, before Nulling, so the dialogue already shown
				// stays intact.
				if (sDialogue == null)
				{
						MonoBehaviour.print("Not posible open Dialog System with null dialog!");
						return;
				}

        // Обновить всю информацию. (если что)
        Nulling();

        // Stored only after Nulling, which leaves this field alone, so the avatar from the
        // previous conversation is replaced here.
        this.incomeAvatar = incomAvat; 
        
        // Завернуть аватара.
        if (this.incomeAvatar != null)
            (this.incomeAvatar as avatarMng).inMenage = true;
        
        this.fDialogue = sDialogue;
        // Включить и запустить диалог...
        this.Initialize();
    }
    
    /// <summary>
    /// Завершить разговор..
    /// </summary>
    public void EndTalking() 
    {
        // With no window nothing is cleared and the avatar stays locked.
        if (this.dlgWindow == null)
            return;
            
        // Отключить окна.    
        this.dlgWindow.gameObject.SetActive(false);
        // Обнулить подчистую...
        this.Nulling();
        // Развернуть аватара
        if (this.incomeAvatar!= null)
            (this.incomeAvatar as avatarMng).inMenage = false;
    }
    
    /// <summary>
    /// Добавляет ответы на реплики в главную таблицу. (Вообще-то это костыль...)
    /// </summary>
    void AddAnswerToMain(string answ)
    {
    		if (answ == null)
    				return;
    				
           // Player's chosen answer is echoed into the main table as a row tinted bluish-purple to
           // set it apart from phrases.
           GameObject pref = (GameObject)Instantiate(this.dlgItemEasyPrf);
           pref.transform.parent = this.mainTable.transform; 
           pref.transform.localPosition = Vector3.zero;
           pref.transform.localScale = Vector3.one;
           pref.name = "dlgItem" + this.tekCol++;
           
           UILabel lb = pref.GetComponent<UILabel>();
           lb.color = new Color(0.52f, 0.56f, 1.0f);
           lb.depth = 20;
           
           lb.text = answ;

    }
    
    
    /// <summary>
    /// Добавляет реплику в диалоговую систему.
    /// </summary>
  	void AddPhraze(DialogueMember aMember)
		{
            // Защита...
            if (aMember == null)
                return;

           // Rows are parented with zero local position and unit scale so that UITable.Reposition
           // can lay them out.
           GameObject pref = (GameObject)Instantiate(this.dlgItemEasyPrf);
           pref.transform.parent = this.mainTable.transform; 
           pref.transform.localPosition = Vector3.zero;
           pref.transform.localScale = Vector3.one;
           pref.name = "dlgItem" + this.tekCol++;
           
           UILabel lb = pref.GetComponent<UILabel>();
           lb.depth = 20;
           
           lb.text = aMember.Text;
           // This becomes the anchor that Next uses to search for the following phrase.
           this.tekItem = aMember;
           
           // Проверить на варианты ответов.
           string[] answs = aMember.AnswerItems;
           // Old answer buttons are cleared only when the new phrase has answers; a phrase with
           // none leaves the previous buttons clickable.
           if (answs.Length > 0) 
           {
                foreach (Transform child in this.answTable.transform)
                    Destroy(child.gameObject);
                
                for (int i = 0; i < answs.Length; i++)
                {
                    string item = answs[i];
                    // Создаем элементы выбора ответаы
                    GameObject lnk = (GameObject)Instantiate(this.answerPrf);
                    
                    // Всунуть в таблицу...
                    lnk.transform.parent = this.answTable.transform;
                    lnk.transform.localPosition = Vector3.zero;
                    lnk.transform.localScale = Vector3.one;
                    lnk.name = "answItem" + i;
                    
                    AnswerClick clck = lnk.GetComponent<AnswerClick>();
                    clck.dlgMember = aMember;
                    // Each button carries its phrase and index so that a click can report which
                    // answer was chosen.
                    clck.dlgAnswerNumber = i;
                    
                    UILabel n_lb = lnk.GetComponent<UILabel>();
                    n_lb.depth = 20;
            
                    n_lb.text = item;
                }
           }           
    }

    /// <summary>
    /// Перестроить таблицы(или что-то там ещё). Но как всегда... подсабытое занчит это костыль!
    /// </summary>
    void RenewTables() 
    {
        // Tables are laid out first and the scroll views reset afterwards, so the reset sees the
        // new content size.
        this.mainTable.Reposition();
        this.answTable.Reposition();
        
        // Assumes each table's direct parent holds a UIScrollView; otherwise this throws.
        this.mainTable.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        this.answTable.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        
    }

    /// <summary>
    /// Перейти к следующей реплике.
    /// </summary>
    public void Next(int withGroup, int byAnswer)
    {
        // Сейчас это будет малость страшненько...
        if (this.fDialogue == null)
            return; 
            
        // First call after Initialize: shows item 0 and ignores both arguments.
        if (this.tekItem == null && this.fDialogue.ItemsCount > 0)
        {
            // Добавить первую реплику.
            this.AddPhraze(this.fDialogue.GetItem(0));
            this.RenewTables();
            return;
        }
        
        int Cnow = this.fDialogue.IndexOf(this.tekItem);

        // IndexOf returns -1 or a valid index, so this check never succeeds; a tekItem that is
        // missing gives -1 and the search starts at 0.
        if (Cnow >= this.fDialogue.ItemsCount)
            return ;                

        // Добавить послеваемый ответ..
        this.AddAnswerToMain(this.tekItem.AnswerItems[byAnswer]);
            
        bool isFound = false;     
        // Найти следующий соответствующий вопрос..
        for (int i = Cnow+1; i < this.fDialogue.ItemsCount; i++ )
        {
            DialogueMember mbr = this.fDialogue.GetItem(i);
            if (mbr == null)
                continue;
            // A match needs groupOwner equal to withGroup and answerOwner equal to byAnswer. Robot
            // example: the answer at index 2 on group 0 leads to the item with groupOwner 0 and
            // answerOwner 2.
            if (mbr.groupOwner != withGroup)
                continue;
            if (mbr.groupID == withGroup)
                continue;
            if (mbr.answerOwner == byAnswer)
            {
                isFound = true;
                this.AddPhraze(mbr);
                break;
            }

        }

        // With no matching phrase the conversation ends; RenewTables still runs, on tables that
        // have already been emptied.
        if (!isFound)
            this.EndTalking();

        // Перестроить таблицы...
        this.RenewTables();

    }

    /// <summary>
    /// Инициализация.
    /// </summary>
    void Initialize()
		{
        if (this.dlgWindow == null)
            return;
        
        // An empty dialogue leaves the window closed, but any avatar passed to OpenDialogueWith
        // stays locked.
        if (this.fDialogue == null || this.fDialogue.ItemsCount == 0)
            return;
				
        // Включить окна...
        this.dlgWindow.gameObject.SetActive(true);
        this.fOpened = true;

        // обнулить информацию
        this.tekCol = 0;

        // Инициализировать запуск со стандартного элемента:
        this.Next(0,0);
		
		}

    /// <summary>
    /// Сброс компонента диалоговой системы.
    /// </summary>
    public void Nulling()
		{
        // Drops all state except incomeAvatar, which EndTalking still needs after calling this.
        this.fDialogue = null;
				this.tekItem = null;
				this.tekCol = 0;
    
        if (dlgWindow == null)
            return;

        // Обновить компоненты...
        this.mainTable = this.dlgWindow.transform.Find("mainTextScrollView/Table").GetComponent<UITable>();
        this.answTable = this.dlgWindow.transform.Find("answersScrollView/Table").GetComponent<UITable>();
       
        // Почистить окна.
        foreach (Transform child in this.mainTable.transform)
            Destroy (child.gameObject);
        
        foreach (Transform child in this.answTable.transform)
            Destroy (child.gameObject);    

		}
		
		
    

}
