/*
 * Plain data holder for one achievement record; the class has only public fields and no logic.
 */
using UnityEngine;

public class AchievementCSV {
		public int index;
		public string id;
		public string name;
		public string desc;
		public string type;
		public float step;
		public int reward;
		public int gpgsXp;
		public string icon;
		public bool bIsDone;
    public int unlockcash;
    public int buildtype;
}
