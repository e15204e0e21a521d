using UnityEngine;
using System.Collections.Generic;

namespace VirtualTownEngine.DialogueEngineNS 
{
    /// <summary>
    /// Реплика (или ответ) диалоговой системы.
    /// Стоит заметить что это одно и то же... потому как ответ 
    /// может на самом деле быть предыдущей репликой покна,
    /// а реплика - такая же предыдущей репликой для следующей.
    /// Итого, ответ это и есть реплика и тд... по цепочке.
    /// 
    /// Каждая реплика настроена на свой ответ из предыдущих трех,
    /// этот способ и реализует "ветвистый диалог".
    /// </summary>
    public class DialogueMember 
    {
        /// <summary>
        /// A single class serves as both phrase and answer source; branches are chosen through
        /// groupOwner and answerOwner.
        /// </summary>
        public string Text; 
        
        // Идентификатор группы (основной диалог)
        public int groupID;
        
        // Владелец группы вопросов (ответная группа)
        public int groupOwner;
        
        // Владелец ответа 
        public int answerOwner;
        
        // Картинка к данной реплике...
        public UI2DSprite Picture;
        
        // Это ответы относящиеся к данному вопросу. 
        private List<string> Answers;
        
        SolidDialogue fOwner;
        /// <summary>
        /// Returns a fresh array on each read, so changing it does not change Answers.
        /// </summary>
        public string[] AnswerItems 
        { 
            get 
        	  {
                return this.Answers.ToArray();
            }
        }

        
        // Владелец диалога.
        public SolidDialogue OwnerDlg 
        {
            get
            {
                return this.fOwner;
            }
            set
            {
                // A null value is ignored, so a member can never be detached through this setter.
                if(value == null) 
                {
                    return;
                }
                // Moving to another dialogue first removes the member from the old one.
                if (this.fOwner != null && this.fOwner != value) {
                    this.fOwner.DeleteItem(this);
                }
                fOwner = value;
                // AddItem calls this setter again, but its Contains check stops the recursion
                // after one add.
                fOwner.AddItem(this);
            }
        }
        
        /// <summary>
        /// A groupOwner and answerOwner of -1 mean no parent.
        /// </summary>
        public DialogueMember() : this(string.Empty, 0, -1, -1) { }
        
        public DialogueMember(string aText, int grpID = 0, int grpOwner = -1, int answOwner = -1)
        {
            this.Text = aText; 
            this.groupID = grpID;
            this.groupOwner = grpOwner;
            this.answerOwner = answOwner;
            this.Picture = null;
            this.Answers = new List<string>();
        
        }
        
        /// <summary>
        /// posInList -1 appends; any other value must be between 0 and Count, or Insert throws.
        /// Null or empty answers are dropped.
        /// </summary>
        public void AddAnswer(string dAnswer, int posInList = -1)
        {
            if (string.IsNullOrEmpty(dAnswer))
                return;
 
            // Защита...            
            if (this.Answers == null)
                this.Answers = new List<string>();
                
            if (posInList != -1)
                this.Answers.Insert(posInList, dAnswer);
            else
                this.Answers.Add(dAnswer);
        }
        
    }
}
