/*
 * Declares SlotWins as an empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;

public class SlotWins : MonoBehaviour
{
}
