/*
 * Computes overall medal progress across the asset-storage levels whose names start with
 * "TestLevel", and keeps the results as text buffers for display. Refresh must be called before
 * the text or percentage properties hold anything. It asks GetBestMedal about each level, tallies
 * the medals and rewrites the four StringBuilders in place, so a caller holding a builder
 * reference sees the new text without reading the property again. GetLevelList and GetBestMedal
 * are virtual, so a subclass can supply its own level names or medal source.
 */
using RetroRatRace.GameWorld.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RetroRatRace.GameWorld
{
	public class CompletionStatistics
	{
		/// <summary>
		/// These builders are cleared and refilled on each Refresh instead of being reallocated;
		/// the capacities are only starting sizes.
		/// </summary>
		System.Text.StringBuilder percentText = new StringBuilder(4);
		System.Text.StringBuilder bronzeText = new StringBuilder(5);
		System.Text.StringBuilder silverText = new StringBuilder(5);
		System.Text.StringBuilder goldText = new StringBuilder(5);
		float percentComplete;
		string[] levelNames;

		public void Refresh()
		{
			int bronzeCount = 0, silverCount = 0, goldCount = 0;
			// The level list is fetched on the first Refresh and cached, so later calls reuse the
			// same names.
			if (levelNames == null)
			{
				levelNames = GetLevelList();
			}
			foreach (var levelName in levelNames)
			{
				// Medals count cumulatively: a gold also counts toward silver and bronze, and a
				// silver also counts toward bronze. Any other medal value adds nothing.
				switch (GetBestMedal(levelName))
				{
					case ResultsIntermission.Medal.Bronze:
						++bronzeCount;
						break;
					case ResultsIntermission.Medal.Silver:
						++bronzeCount;
						++silverCount;
						break;
					case ResultsIntermission.Medal.Gold:
						++bronzeCount;
						++silverCount;
						++goldCount;
						break;
				}
			}
			// Each level can contribute at most three counts. Example: 4 levels with one gold and
			// one bronze give counts of 2, 1 and 1, so 4 of 12 = 0.333, shown as "33%" because the
			// int cast truncates.
			float maxMedalCount = this.levelNames.Length * 3;
			float medalCount = bronzeCount + silverCount + goldCount;
			// With no matching levels the division would be by zero, so progress is reported as 0.
			if (maxMedalCount == 0)
			{
				this.percentComplete = 0;
			}
			else
			{
				this.percentComplete = medalCount / maxMedalCount;
			}
			this.percentText.Length = 0;
			this.percentText.Append(((int)(this.percentComplete * 100)).ToString());
			this.percentText.Append("%");
			this.SetCountText(this.bronzeText, bronzeCount, this.levelNames.Length);
			this.SetCountText(this.silverText, silverCount, this.levelNames.Length);
			this.SetCountText(this.goldText, goldCount, this.levelNames.Length);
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

			foreach (var levelName in baseLevelNames)
			{
				if (levelName.StartsWith("TestLevel"))
				{
					finalLevelNames.Add(levelName);
				}
			}
			return finalLevelNames.ToArray();
		}

		protected virtual ResultsIntermission.Medal GetBestMedal(string levelName)
		{
			return LevelProgress.Instance.GetMedal(LevelMap.MapStorageLocations.AssetStorage, levelName);
		}

		/// <summary>
		/// Replaces the builder's contents with "count/total", for example "3/10".
		/// </summary>
		private void SetCountText(System.Text.StringBuilder target, int count, int total)
		{
			target.Length = 0;
			target.Append(count.ToString()); target.Append("/"); target.Append(total.ToString());
		}
	}
}
