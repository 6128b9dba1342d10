/*
 * Implementers spawn level content from a sequence of ints.
 */
using UnityEngine;

public interface ILevelTilerSpawnSequence{
		void Spawn(int[] sequence);
}
