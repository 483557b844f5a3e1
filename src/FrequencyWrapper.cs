/*
 * Serializable list of per-reel integer frequencies, each reel's entry starting at one.
 */
using System.Collections.Generic;

[System.Serializable]
public class FrequencyWrapper
{
	public List<int> freq;
	
	public FrequencyWrapper(int numberOfReels){
		freq = new List<int>();
		freq.Capacity = numberOfReels;
		
		for(int i = 0; i < numberOfReels; i++){
			freq.Add (1);
		}
	}
}
