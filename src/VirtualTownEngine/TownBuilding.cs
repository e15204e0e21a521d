/*
 * Describes a building plot as a town object whose Owner is the slash-joined path of scene object
 * names leading down to it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using VirtualTownEngine.DialogueEngineNS;

namespace VirtualTownEngine
{
		[Serializable]
		public class TownBuilding : CustomTownObject
		{
				/// <summary>
				/// Курация зданий...
				/// </summary>
				[SerializeField]
        public string Owner;
        public Citizen Builder;
        public bool isBusy;
        public int AccessLevelBldr = 9999;                      // default value.
        public TownBuilding(GameObject aOwner, Citizen aBuilder = null)
        {
            List<string> lst = new List<string>();
            
            Transform temps = aOwner.transform;
            // The root's name is never added. For Lot under Area under Town, the list holds Lot
            // and Area, and Owner becomes "Area/Lot". A root object gives an empty string.
            while (temps.parent != null)
            {
                    lst.Add(temps.name);
                    temps = temps.parent;
            }
                        
                        string lstStr = string.Empty;
                        for (int i = lst.Count-1; i >= 0; i--) 
                                lstStr += (lstStr == string.Empty ? string.Empty : "/") + lst[i];
                        this.Owner = lstStr; 
            this.Builder = aBuilder;
        }
				
		}

}
