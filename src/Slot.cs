using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named set of symbols: normal sets pay on lines, scatter sets count anywhere in the visible rows.
/// pays[n-1] is the pay for n symbols; anticipate[n-1] marks the count that starts anticipation.
/// </summary>
[System.Serializable]
public class SlotSymbolSet
{
	public string name = string.Empty;
	public SetsType type = SetsType.normal;
	public List<int> symbols = new List<int>();
	public PaysWrapper pays = new PaysWrapper();
}

/// <summary>
/// The slot machine: reels of symbols drawn by weight, landing one by one.
/// </summary>
[RequireComponent(typeof(SlotCredits))]
[RequireComponent(typeof(SlotWins))]
[RequireComponent(typeof(SlotCompute))]
[RequireComponent(typeof(SlotLines))]
public class Slot : MonoBehaviour
{
	public static event System.Action OnSpinInsufficentCredits;
	public static event System.Action OnSpinSnap;
	public static event System.Action<SlotWinData> OnSpinBegin;
	public static event System.Action<int, float> OnReelLand;
	public static event System.Action<SlotScatterHitData> OnScatterSymbolHit;
	public static event System.Action<SlotScatterHitData> OnAnticipationScatterBegin;

	public int numberOfReels = 5;
	// Rows per reel, hidden rows included; reelIndent rows are hidden at the top and the bottom.
	public int reelHeight = 5;
	public int reelIndent = 1;
	public float symbolSpacing = 1f;

	public List<GameObject> symbolPrefabs;
	// Each symbol's weight per cell; 0 never appears.
	public List<int> symbolFrequencies;
	public List<LinesWrapper> lines;
	public List<aSlot.BetsWrapper> betsPerLine;
	public int betPerLineMin = 0;
	public int betPerLineMax = 0;
	public List<SlotSymbolSet> symbolSets;

	// Time until the first reel lands, between the later ones, and before a landed reel's effects.
	public float spinTime = 1f;
	public float reelLandInterval = 0.3f;
	public float symbolEffectDelay = 0.1f;

	public SlotState state = SlotState.ready;
	public SlotComponents refs;
	public List<SlotReel> reels;

	// The drawn symbol index of each cell, [reel, row].
	internal int[,] result;
	private int landed;
	private int spinCount;
	private Dictionary<string, int> scatterHits = new Dictionary<string, int>();

	void Awake()
	{
		refs.credits = GetComponent<SlotCredits>();
		refs.wins = GetComponent<SlotWins>();
		refs.compute = GetComponent<SlotCompute>();
		refs.lines = GetComponent<SlotLines>();

		result = new int[numberOfReels, reelHeight];
		reels = new List<SlotReel>();
		for(int r = 0; r < numberOfReels; r++)
		{
			GameObject go = new GameObject("Reel" + (r + 1));
			go.transform.parent = transform;
			go.transform.localPosition = new Vector3(r * symbolSpacing, 0f, 0f);
			SlotReel reel = go.AddComponent<SlotReel>();
			for(int row = 0; row < reelHeight; row++)
			{
				result[r, row] = DrawSymbol();
				reel.symbols.Add(CreateSymbol(reel, row, result[r, row]));
			}
			reels.Add(reel);
		}
	}

	int Weight(int index)
	{
		if(index >= symbolPrefabs.Count || symbolPrefabs[index] == null)
		{
			return 0;
		}
		return symbolFrequencies[index];
	}

	int DrawSymbol()
	{
		int total = 0;
		for(int i = 0; i < symbolFrequencies.Count; i++)
		{
			total += Weight(i);
		}

		int pick = Random.Range(0, total);
		for(int i = 0; i < symbolFrequencies.Count; i++)
		{
			pick -= Weight(i);
			if(pick < 0)
			{
				return i;
			}
		}
		return 0;
	}

	GameObject CreateSymbol(SlotReel reel, int row, int index)
	{
		GameObject prefab = symbolPrefabs[index];
		GameObject symbol = Instantiate(prefab) as GameObject;
		symbol.name = prefab.name;
		symbol.transform.parent = reel.transform;
		symbol.transform.localPosition = new Vector3(0f, (reelHeight / 2 - row) * symbolSpacing, 0f);
		return symbol;
	}

	public SlotSymbolSet FindSet(int symbol, SetsType type)
	{
		return symbolSets.Find(s => s.type == type && s.symbols.Contains(symbol));
	}

	/// <summary>
	/// Starts a spin from ready or playingwins; while spinning, snaps the reels still turning.
	/// In Normal mode the total bet is charged; other modes spin free.
	/// </summary>
	public void spin(bool snapIfSpinning)
	{
		if(state == SlotState.spinning)
		{
			if(snapIfSpinning)
			{
				state = SlotState.snapping;
				if(OnSpinSnap != null)
				{
					OnSpinSnap();
				}
				while(landed < numberOfReels)
				{
					LandNext();
				}
			}
			return;
		}

		if(state != SlotState.ready && state != SlotState.playingwins)
		{
			return;
		}

		if(GlobalUserDefine.s_GameMode == GlobalUserDefine.GameMode.Normal)
		{
			if(refs.credits.totalCredits() < refs.credits.totalBet())
			{
				if(OnSpinInsufficentCredits != null)
				{
					OnSpinInsufficentCredits();
				}
				return;
			}
			refs.credits.depositCredits(-refs.credits.totalBet());
		}

		refs.credits.lastWin = 0;
		for(int r = 0; r < numberOfReels; r++)
		{
			for(int row = 0; row < reelHeight; row++)
			{
				result[r, row] = DrawSymbol();
			}
		}

		landed = 0;
		spinCount++;
		scatterHits.Clear();
		state = SlotState.spinning;
		if(OnSpinBegin != null)
		{
			OnSpinBegin(null);
		}
		StartCoroutine(LandReels(spinCount));
	}

	IEnumerator LandReels(int spinId)
	{
		float wait = spinTime;
		while(spinId == spinCount && landed < numberOfReels)
		{
			yield return new WaitForSeconds(wait);
			if(spinId != spinCount || landed >= numberOfReels)
			{
				yield break;
			}
			LandNext();
			wait = reelLandInterval;
		}
	}

	void LandNext()
	{
		int r = landed++;
		SlotReel reel = reels[r];
		for(int row = 0; row < reelHeight; row++)
		{
			if(reel.symbols[row] != null)
			{
				Destroy(reel.symbols[row]);
			}
			reel.symbols[row] = CreateSymbol(reel, row, result[r, row]);
		}

		bool last = landed == numberOfReels;
		if(last)
		{
			refs.compute.compute(this);
			refs.credits.lastWin = refs.compute.slotWinSpin.totalWonAdjusted;
			refs.credits.depositCredits(refs.credits.lastWin);
			state = refs.compute.slotWinSpin.totalWon > 0 ? SlotState.playingwins : SlotState.ready;
		}

		CountScatters(r, last);
		if(OnReelLand != null)
		{
			OnReelLand(r + 1, symbolEffectDelay);
		}
	}

	void CountScatters(int r, bool last)
	{
		foreach(SlotSymbolSet set in symbolSets)
		{
			if(set.type != SetsType.scatter)
			{
				continue;
			}

			int found = 0;
			for(int row = reelIndent; row < reelHeight - reelIndent; row++)
			{
				if(set.symbols.Contains(result[r, row]))
				{
					found++;
				}
			}
			if(found == 0)
			{
				continue;
			}

			int hits;
			scatterHits.TryGetValue(set.name, out hits);
			hits += found;
			scatterHits[set.name] = hits;

			SlotScatterHitData hit = new SlotScatterHitData(set.name, hits);
			if(OnScatterSymbolHit != null)
			{
				OnScatterSymbolHit(hit);
			}
			if(!last && hits <= set.pays.anticipate.Count && set.pays.anticipate[hits - 1] && OnAnticipationScatterBegin != null)
			{
				OnAnticipationScatterBegin(hit);
			}
		}
	}
}
