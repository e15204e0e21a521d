/*
 * Keeps named statuses for a town object, each with a value, an expiry time and a flag that allows
 * expiry. Names are stored upper-cased and trimmed, so the indexer matches them regardless of case
 * or surrounding spaces. AddStatus keeps the first entry for a name, the indexer setter replaces
 * it, and StatusUpdate drops expired destroyable entries.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VirtualTownEngine
{
    public class StatusMember
    {
        public string stName; 
        public string stValue ;
        public int stTimeLive ;
        public bool stDestroyable = true;
        public StatusMember(string aName, string aValue, int aTime = 0, bool aDestr = true)
        {
            // Because values are lower-cased, any comparison against stValue must use lower case.
            this.stName = aName.ToUpper().Trim();
            this.stValue = aValue.ToLower().Trim();
            this.stTimeLive = aTime;
            this.stDestroyable = aDestr;
        }
    }


    public class StatusHandler 
    {
        private List<StatusMember> fStatuses;
        public CustomTownObject Owner ;
        public StatusHandler(CustomTownObject aOwner)
        {
            this.fStatuses = new List<StatusMember>();
            this.Owner = aOwner; 
        }


        public void AddStatus(string aName, string aValue, int aTime = 0, bool aDestr = true)
        {
            AddStatus(new StatusMember(aName, aValue, aTime, aDestr));       
        }
        public void AddStatus(StatusMember stMem)
        {
            // A status whose normalised name is already present is ignored, so the first value
            // added for that name stays until the indexer setter replaces it.
            bool isAdded = false;
            foreach (StatusMember item in this.fStatuses)
                if (item.stName == stMem.stName)
                    isAdded = true;
            
            if (!isAdded)
                this.fStatuses.Add(stMem); 
        }
        
        /// <summary>
        /// Обновление занчений статусов...
        /// </summary>
        public void StatusUpdate()
        {
            // Walking backwards lets RemoveAt run inside the loop without skipping the entry that
            // shifts into the freed slot. With the default aTime of 0, a destroyable status is
            // removed on the first update where TownTime is above 0.
            for (int i = this.fStatuses.Count - 1; i >= 0; i--)
            {
                StatusMember item = this.fStatuses[i];
                // Removes destroyable statuses whose stTimeLive has passed, being less than
                // TownTime.
                if (item.stDestroyable && item.stTimeLive < CoreVirtualTown.TownTime)
                    this.fStatuses.RemoveAt(i);
            }
        }

        /// <summary>
        /// Индексатор. Обеспечивает доступ к массиву статусов.
        /// </summary>
        /// <param name="aName">Искомый статус.</param>
        /// <returns>Возвращает состояние по запросу.</returns>
        public StatusMember this [string aName]
        {
            get
            {
                string sName = aName.ToUpper().Trim();
                foreach (StatusMember item in this.fStatuses)
                {
                    if (item.stName == sName)
                        return item;
                }        
                    
                return null;
                    
            }
			  set
            {
                if (value == null)
                    return ;
                // aName chooses which entry is removed. The entry added is value as given, keyed
                // by its own stName, and it goes to the end of the list.
                string sName = aName.ToUpper().Trim();
                StatusMember oldSt = null ;
                
                // Найти первый встречный статус...
                foreach (StatusMember item in this.fStatuses)
                {
                    if (item.stName == sName)
                        oldSt = item;
                }
                
                // Удалить статус, если он есть.
                if (oldSt != null)
                    this.fStatuses.Remove(oldSt);
                
                // Добавить новый статус...
                this.fStatuses.Add(value);
            }
        }
        
    }
}
