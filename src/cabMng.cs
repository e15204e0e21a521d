/*
 * Runs the character setup screen. It creates a citizen, keeps a loading label visible while the
 * character generator works, and switches the character when the gender popup changes. On save it
 * copies the generator's config into the citizen and then loads the central scene.
 */
using UnityEngine;
using VirtualTownEngine;

public class cabMng : MonoBehaviour {
    
    public Citizen citizen ;
    
    public UILabel loadLebel;
    
    public UIInput sigInp;
		
		// Use this for initialization
		void Start () {
        this.citizen = new Citizen();
        this.citizen.ctzName = "Newcomer";

        this.citizen.ctzSessionMessages.Add(string.Empty + this.citizen.ctzName.Trim() + " is coming.\n");
		}
		
		// Update is called once per frame
		void Update () {
				// The label stays enabled until CurrentConfigProgress is exactly 1.0. It is left
				// untouched while there is no main character or generator.
				if (CharacterRenvorix.mainCharacter && loadLebel != null && CharacterRenvorix.mainCharacter.generator != null)
						loadLebel.enabled = !(CharacterRenvorix.mainCharacter.generator.CurrentConfigProgress == 1.0f);
		}
    
    public void OnSaveAndPlay()
    {
        this.SaveCitizen();
        Application.LoadLevel("centralScene");
    }
    
    public void SaveCitizen()
    {
        // Сохранение горожанина (для будущего).
        if (this.citizen != null)
        {
            this.citizen.ctzName = "User";
            this.citizen.ctzDiviz = "Yah0ooo";
            // The avatar config is copied only when a main character with a generator exists. The
            // name fields are set either way.
            if (CharacterRenvorix.mainCharacter && CharacterRenvorix.mainCharacter.generator != null)
                this.citizen.ctzAvatarConfig = CharacterRenvorix.mainCharacter.generator.GetConfig();
        }
    }
    
    public void OnChangeGamder(UIPopupList aPopup) 
    {
        // Only these two popup labels trigger a switch, and only when the character differs, so
        // picking the current option again does not regenerate it.
        if (aPopup.value == "Женский" && CharacterRenvorix.mainCharacter.character != "female") 
        {
            CharacterRenvorix.mainCharacter.character = "female";
            CharacterRenvorix.mainCharacter.generator.ChangeCharacter(true);
            CharacterRenvorix.mainCharacter.usingLatestConf = false;
						CharacterRenvorix.mainCharacter.newCharacterRequested = true;
        }
        if (aPopup.value == "Мужской" && CharacterRenvorix.mainCharacter.character != "male") 
        {
            CharacterRenvorix.mainCharacter.character = "male";
            CharacterRenvorix.mainCharacter.generator.ChangeCharacter(true);
            CharacterRenvorix.mainCharacter.usingLatestConf = false;
						CharacterRenvorix.mainCharacter.newCharacterRequested = true;
        }
    }
}
