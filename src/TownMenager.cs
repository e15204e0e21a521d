using UnityEngine;

using VirtualTownEngine; 

/// <summary>
/// Экземпляр "Системного оператора".
/// Этот класс является основным системным класом. 
/// На основе его работают различные основополагающие услуги для игрового взаимодействия.
/// Дополнительные услуги подключаются "локально" на основе модулей.
/// </summary>
/// <remarks>
/// Класс требует активации объектов: 
/// 1) "/Town_module/UploadBuildings" логика процесса обновления состояния городских зданий.
/// 2) "/Town_module/chatBody" контейнер для чата.
/// 3) "/Main Camera/ChatWindowPanel/chatInput" Компонент поля ввода для чата.
/// </remarks>
public class TownMenager : MonoBehaviour 
{
	public static TownMenager mainTown;
	public static UILabel chatBody;
	
	public static avatarMng AvatarMng;
	
	public DialogueEngine dlgSystem;
	public BuildingEngine buildSystem;
		
	public UIWidget chtInput;
	
	// Советник.
	public sovetnikMng Sovetnik;
	
	void Awake() 
	{
			// Throws in Awake if no "chatBody" object exists.
			chatBody = GameObject.Find("chatBody").GetComponent<UILabel>();
			// The static singleton; the last instance to Awake wins.
			mainTown = this;
	}

	// Use this for initialization
	void Start () 
	{
	   if (this.buildSystem == null)
	   {
	       // Falls back to a scene lookup when the inspector field is empty; it stays null if the
	       // object is missing.
	       GameObject tmp = GameObject.Find("UploadBuildings");
	       if (tmp)
	           this.buildSystem = tmp.GetComponent<BuildingEngine>();
	   }	
		
	   this.BuildTown();
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	/// <summary>
	/// Метод строит городскую структуру.
	/// </summary>
	/// <returns>Успешность выполненого процесса (обработки).</returns>
	public bool BuildTown()
	{
			return CoreVirtualTown.TownRebuild();
	}

	/// <summary>
	/// Метод отправляет написанное сообщение в "Общий" чат...
	/// </summary>
	/// <param name="ctz">Тот кто отправляет...</param>
	/// <param name="chatMsg">Отправляемое сообщение...</param>
	public static void SendChatMssg(Citizen ctz, string chatMsg) 
	{
	    if (mainTown)
	    {
	        // Messages only reach the debug log; ctz must not be null.
	        Debug.Log("Autor: " + ctz.ctzName + ", sayed: " + chatMsg);
	    }
	}
	
	/// <summary>
	/// Центральная программа обработки входящих сообщений от системы. 
	/// (нужно собрать все входные сообщения в одно место, так проще их контролировать)
	/// </summary>
  public void ShowIncomeMessage(int typeMsg, string text)
  {
      if (string.IsNullOrEmpty(text))
          return;
	          
	    switch (typeMsg)
      {
          case 1:
                break;
          case 2:
                break;
          default:
                break;
      }
  }

  static public void OpenBuildingDlg(Citizen ctz, TownBuilding twnBld)
  {
      if (mainTown == null)
          return;
          
      if (mainTown.buildSystem == null)
          return;
          
      // Проверка входных переменных...    
      if (ctz == null)
          return;

      // Отключить возможность движения во время застройки участка.
      if (ctz != null && ctz.ctzAvatarMenager != null)
          ctz.ctzAvatarMenager.inMenage = true;
      else
          return;
         
      BuildingEngine mn = mainTown.buildSystem;
      mn.CitizenOwner = ctz;
      mn.TargetAreaObject = twnBld;
      // Activating the object opens the panel; its owner and target are set first.
      mn.gameObject.SetActive(true);
  }
	
}
