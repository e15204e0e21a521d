using UnityEngine;

using VirtualTownEngine;
using VirtualTownEngine.QuestSystem;

/// <summary>
/// Компонент <c>avatarMng</c> описывает взаимодействие между пользователем и основными системами RenvoRix-Town.
/// </summary>
public class avatarMng : MonoBehaviour 
{
		private UIInput chatInput;
    /// <summary>
    /// Menage on...
    /// </summary>
		private bool fMenageOn;
    /// <summary>
    /// Static, so the respawn state survives avatar reloads and is shared by all instances.
    /// </summary>
    private static bool fInHole;
    private static Vector3 fLastRespawn ;
		
    private static Citizen citizen = null ;
    
    public Vector3 Respawn
    {
        get{
            return fLastRespawn;
        }
        set{ fLastRespawn = value;}
    }
    
    public bool GoInHole         
    {
        get{
            return fInHole;
        }
        set{
            fInHole = value;
            // Moves the scene's "respawnPoint" to the avatar, at a fixed height of 2.
            if (fInHole)
            {
                GameObject respawn = GameObject.Find("respawnPoint");
                Vector3 vt = this.gameObject.transform.position;
                vt.y = 2.0f;
                respawn.transform.position = vt;
                fLastRespawn = vt;
            }
        }
    }
    
		// Свойство "В управлении" ...
		public bool inMenage
		{
				get
				{
						return this.fMenageOn ;
				}
				// Unlocking is refused while the build panel is open; this throws if buildSystem
				// is null.
				set
				{
						// Обработка подвисших зависимостей...
						if (!value && TownMenager.mainTown.buildSystem.gameObject.activeSelf)
								return;

						this.fMenageOn = value;
						this.ToggleCharacterContorl();
				}
		}
		
		/// <summary>
		/// The citizen member.
		/// </summary>
    public Citizen CitizenMember
    {
        get
        {
            return avatarMng.citizen;
        }
    }
    
    void Awake() 
    {
      // Zero means unset, so the first load takes the scene respawn point; a respawn saved exactly
      // at the origin would be replaced.
      fLastRespawn = fLastRespawn == Vector3.zero ? 
              GameObject.Find("Town/respawnPoint").transform.position :
                  fLastRespawn;                     
        

	    TownMenager.AvatarMng = this;
	    
	    // Данные ключевого персонажа.
        if (citizen == null)
        {
            // The static citizen is created once per run, so statuses and the tutorial flag carry
            // across scene loads.
            citizen = new Citizen();
						citizen.ctzName = "User";
            
            // Non-destroyable statuses with time 0; StatusUpdate never removes these.
            citizen.ctzStatuses.AddStatus("Родиться в городе", "1", 0, false);
            citizen.ctzStatuses.AddStatus("Обучалка Котэмурэ", "0", 0, false);
            citizen.ctzStatuses.AddStatus("Изменить аватар", "0", 0, false);
        }
        // Each scene load's avatar takes the citizen over.
        citizen.ctzAvatarMenager = this;
    }
		
		// Use this for initialization
		void Start () 
		{
        if (TownMenager.mainTown.chtInput != null) 
        {
            chatInput = TownMenager.mainTown.chtInput.transform.FindChild("chatInput").GetComponent<UIInput>() ;
        }
		}
		
		// Update is called once per frame
		void Update () 
		{
					// Для удобоства.
				// Включить/выключить хронический режим... (для отладки)
				if (Input.GetMouseButtonUp(2))
						this.inMenage = !this.fMenageOn;
		}

    /// <summary>
    /// OnEnable runs after Awake, so citizen is already set here.
    /// </summary>
    void OnEnable()
    {
        // Фиксация позиции Аватала... 
        this.gameObject.transform.position = fLastRespawn;
        
        // Обучение управлению...
        if (citizen.ctzStatuses["Обучалка Котэмурэ"] != null && citizen.ctzStatuses["Обучалка Котэмурэ"].stValue == "0")
        {
            sovetnikMng sov = TownMenager.mainTown.Sovetnik;
            // Запрет закрывания окна подсказок по мыши...
            sov.canCloseOnAva = false;

            
            // Обучение.            
            sov.AddStackMssg("Привет!\nДобро пожаловать в Gcuptown!\n\n\n", 2.0f);
            sov.AddStackMssg("Меня зовут Котэмура и я Твой Советник...\n\n\n\n", 2.0f);
            sov.AddStackMssg("..буду рассказывать что и как, подсказывать в нужный момент..\n\n\n", 2.0f);
            sov.AddStackMssg("Ну вот например: если щелкнуть по моим латам - то эта серия советов закроется.\n\n\n", 3.0f);
            sov.AddStackMssg("А если щелкать мое сообщение, то оно пропустится!\n\n\n", 5.0f);
            sov.AddStackMssg("Щелкни по моим латам или по этому сообщению, чтобы пока закрыть мои советы.\n\n", 25.0f);
            // The final message passes an extra true flag.
            sov.AddStackMssg("Отлично... Еще увидимся!\n\n\n\n", 2.5f, true);
            
            
            // Set right away, so the tutorial is queued once per run even if it is skipped.
            citizen.ctzStatuses["Обучалка Котэмурэ"].stValue = "1";
        }
    }

    /// <summary>
    /// Метод транслирует в интерфейс системы из данных свойства компонента.
    /// </summary>
    public void SendChatMessage()
		{
        TownMenager.SendChatMssg(citizen, this.chatInput.value);
		}
		
		/// <summary>
		/// Метод предназначен для отключения возможности движения и вращения.
		/// </summary>
		private void ToggleCharacterContorl() 
		{
		   // Отключить компоненты, не подходящие для передвижения
		   this.gameObject.GetComponent<CharacterMotor>().enabled = !this.fMenageOn;
		   this.gameObject.GetComponent<FPSInputController>().enabled = !this.fMenageOn;
		   this.gameObject.GetComponent<MouseLook>().enabled = !this.fMenageOn;
		   // The camera child has its own MouseLook, which must also be toggled for the view to
		   // freeze.
		   this.gameObject.transform.FindChild("Main Camera").GetComponent<MouseLook>().enabled = !this.fMenageOn;
		}
		
}
