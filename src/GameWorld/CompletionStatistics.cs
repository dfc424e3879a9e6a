using RetroRatRace.GameWorld.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RetroRatRace.GameWorld
{
	public class CompletionStatistics
	{
		System.Text.StringBuilder percentText = new StringBuilder(4);
		System.Text.StringBuilder bronzeText = new StringBuilder(5);
		System.Text.StringBuilder silverText = new StringBuilder(5);
		System.Text.StringBuilder goldText = new StringBuilder(5);
		float percentComplete;
		string[] levelNames;

		public void Refresh()
		{
			int onePass = 0, twoPass = 0, threePass = 0;
			if (levelNames == null)
			{
				levelNames = GetLevelList();
			}
			foreach (var i in levelNames)
			{
				switch (GetBestMedal(i))
				{
					case ResultsIntermission.Medal.Bronze:
						++onePass;
						break;
					case ResultsIntermission.Medal.Silver:
						++onePass;
						++twoPass;
						break;
					case ResultsIntermission.Medal.Gold:
						++onePass;
						++twoPass;
						++threePass;
						break;
				}
			}
			float mt = this.levelNames.Length * 3;
			float mts = onePass + twoPass + threePass;
			if (mt == 0)
			{
				this.percentComplete = 0;
			}
			else
			{
				this.percentComplete = mts / mt;
			}
			this.percentText.Length = 0;
			this.percentText.Append(((int)(this.percentComplete * 100)).ToString());
			this.percentText.Append("%");
			this.setText(this.bronzeText, onePass, this.levelNames.Length);
			this.setText(this.silverText, twoPass, this.levelNames.Length);
			this.setText(this.goldText, threePass, this.levelNames.Length);
		}

		public System.Text.StringBuilder PercentageCompleteText { get { return this.percentText; } }

		public System.Text.StringBuilder BronzeCompleteText { get { return this.bronzeText; } }

		public System.Text.StringBuilder SilverCompleteText { get { return this.silverText; } }

		public System.Text.StringBuilder GoldCompleteText { get { return this.goldText; } }

		public float PercentageCompleteDecimal { get { return this.percentComplete; } }

		protected virtual string[] GetLevelList()
		{
			var baseLevelNames = LevelMap.ListMapNames(LevelMap.MapStorageLocations.AssetStorage);
			var finalLevelNames = new List<string>();

			foreach (var i in baseLevelNames)
			{
				if (i.StartsWith("TestLevel"))
				{
					finalLevelNames.Add(i);
				}
			}
			return finalLevelNames.ToArray();
		}

		protected virtual ResultsIntermission.Medal GetBestMedal(string levelName)
		{
			return LevelProgress.Instance.GetMedal(LevelMap.MapStorageLocations.AssetStorage, levelName);
		}

		private void setText(System.Text.StringBuilder target, int count, int total)
		{
			target.Length = 0;
			target.Append(count.ToString()); target.Append("/"); target.Append(total.ToString());
		}
	}
}
