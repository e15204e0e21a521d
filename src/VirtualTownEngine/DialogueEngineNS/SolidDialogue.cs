using UnityEngine;
using System.Collections.Generic;
using VirtualTownEngine.QuestSystem;

namespace VirtualTownEngine.DialogueEngineNS
{
    /// <summary>
    /// Serializable, but items is private and holds plain objects, so the phrase list is not saved
    /// by Unity.
    /// </summary>
    [System.Serializable]
    public class SolidDialogue
    {
        private int fLevelAccess ;
        public int LevelAccess { get { return this.fLevelAccess; } }
        
        // Название диалога (для отладки).
        public string DialogueName ;
    
        // Владелец диалога. Обычно это горожанин...
        public CustomTownObject owner ;
        
        // Квест, из которого запрашивается диалог...
        public CustomQuest inQuest ;
        
        // Функция обратного вызова...
        public DlgCallbackFunction CallBackFunc ;

        // Завершён ли диалог изначально?
        public bool isDialogueFinish ;
        

        // Собственно, диалоги.
        private List <DialogueMember> items = new List<DialogueMember>();
        /// <summary>
        /// Скопировать весь диалог... 
        /// </summary>
        /// <returns>Возвращает копию по ссылке.</returns>
        /// <remarks>Диалогов может быть много, и очень много. Каждый со своей историей... 
        /// к тому же каждый диалог может быть активен для любого TownObject 
        /// (а это может быть уже которой по счету экземпляр диалога, а значит каждый может вести разговор по разному). 
        /// Так что, для этого все диалоги, изначально работающие с цитаэдом, имеют свойство копировать свои реплики в отдельный 
        /// экземпляр класса SolidDialogue (причем ПОЛНОЕ копирование).</remarks>
        public SolidDialogue CopyTo()
        {
            // Each phrase is copied into a member of the new dialogue, with its answers and picture.
            SolidDialogue sd = new SolidDialogue();
            sd.DialogueName = this.DialogueName;
            sd.CallBackFunc = this.CallBackFunc;
            sd.fLevelAccess = this.fLevelAccess;
            sd.isDialogueFinish = this.isDialogueFinish;

            sd.inQuest = this.inQuest;
            sd.owner = this.owner;
            foreach (DialogueMember itm in this.items) 
            {
                    DialogueMember copy = new DialogueMember(itm.Text, itm.groupID, itm.groupOwner, itm.answerOwner);
                    copy.Picture = itm.Picture;
                    foreach (string answ in itm.AnswerItems)
                        copy.AddAnswer(answ);
                    copy.OwnerDlg = sd;
            }
            return sd;
        }


        /// <summary>
        /// Добавить диалоговую реплику...
        /// </summary>
        /// <param name="text">Основной текст...</param>
        /// <param name="answer">Обязательный ответ. (важно!)</param>
        /// <param name="pict">Картинка, если есть (по умолчанию не нужна).</param>
        /// <returns>Основной диалоговый элемент</returns>
        public DialogueMember AddItem(string text, string answer, UI2DSprite pict = null)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            // Created with group 0 and owners -1, so Next never reaches it except as item 0.
            DialogueMember tmpMem = new DialogueMember(text);
            // The member adds itself to items through the OwnerDlg setter.
            tmpMem.OwnerDlg = this;
            tmpMem.Picture = pict;
            if (!string.IsNullOrEmpty(answer))
                tmpMem.AddAnswer(answer);
            
            return tmpMem;
        }
        
        public void AddItem(DialogueMember mbr)
        {
        		if(!this.items.Contains(mbr))
        		{
        				// The setter calls back into this method; the item is already in the list,
        				// so Contains stops a second add.
        				this.items.Add(mbr); mbr.OwnerDlg = this;
        		}
        }
        
        /// <summary>
        /// Добавить диалоговую реплику.
        /// </summary>
        /// <param name="text">Основной текст реплики</param>
        /// <param name="answer">Основной ответ. (можно дать null!!!)</param>
        /// <param name="pict">Картинка, если есть (по умолчанию не нужна).</param>
        /// <returns>Основной диалоговый элемент</returns>
        public DialogueMember AddItem(string text, int grp, int grpOwn, int answOwn, string answer, UI2DSprite pict = null)
        {
            // Защитный блок...
            if (string.IsNullOrEmpty(text))
                return null;

            DialogueMember tmpMem = new DialogueMember(text);
            // This first set already adds the item; the second set below reaches AddItem, where
            // Contains stops a repeat.
            tmpMem.OwnerDlg = this;
            // Общая информация.
            tmpMem.groupID = grp;
            tmpMem.groupOwner = grpOwn;
            tmpMem.answerOwner = answOwn;
            tmpMem.Picture = pict;
            
            // Завернуть диалог.
            tmpMem.OwnerDlg = this;
            
            // Защита.
            // На всякий случай, если реплика не финал...
            if (!string.IsNullOrEmpty(answer))
                tmpMem.AddAnswer(answer);

            return tmpMem;
        }
        
        public DialogueMember AddItemWithAnswers(string text, int group, int grpOwner, int answOwn, params string[] answers)
        {
            // Защита...
            if (string.IsNullOrEmpty(text))
                return null;
            // An item with no answers is refused, so this overload cannot make a closing phrase.
            if (answers == null || answers.Length == 0)
                    return null;
                    
            // Собственно сам диалог.
            DialogueMember tmpMem = new DialogueMember(text);
            tmpMem.OwnerDlg = this;
            tmpMem.groupID = group;
            tmpMem.groupOwner = grpOwner;
            tmpMem.answerOwner = answOwn;
            
            // Добавить ответы на реплику.            
            foreach(string item in answers)
                tmpMem.AddAnswer(item);
        
            // The item is already present through OwnerDlg, so this call is a no-op.
            this.AddItem(tmpMem);        
        
            return tmpMem;
        }
        
        public int ItemsCount 
        {   
            get
            {
                if (this.items == null || this.items.Count == 0)
                    return 0;
                
                return this.items.Count;
            }
        }
        
        /// <summary>
        /// Получить позицию затребованной реплики
        /// </summary>
        /// <param name="dlgMem">Реплика</param>
        /// <returns>Индекс затребованной реплики. Если возникла ошибка или реплика
        /// не найдена возвращается -1</returns>
        public int IndexOf(DialogueMember dlgMem)
        {
            if (this.items == null || this.items.Count == 0)
                return -1;
                
            int pos = 0;
            try 
            {
                // List.IndexOf returns -1 when the item is not found, and null is allowed.
                pos = this.items.IndexOf(dlgMem);
            }
            catch (System.Exception ex)
            {
                Debug.Log("Exceprion " + ex.Message);
                return -1;
            }
            
            return pos;
        }
        
        /// <summary>
        /// Получить требуемую реплику диалогового взаимодействия.
        /// </summary>
        /// <param name="aNom">Номер вызываемой реплики</param>
        /// <returns>Возвращает требуемый диалоговый элемент</returns>
        public DialogueMember GetItem(int aNom)
        {
            // An index out of range returns null; Next skips null members.
            if (aNom >= 0 && aNom < this.items.Count)
                return this.items[aNom];
            return null;
        }
        
        /// <summary>
        /// Удалить реплику диалога.
        /// </summary>
        public void DeleteItem(DialogueMember mbr)
        {
            if (mbr == null)
                return;
            if (this.items != null && this.items.Contains(mbr))
                this.items.Remove(mbr);
        }
        
    }
}
