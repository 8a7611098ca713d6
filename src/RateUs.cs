/*
 * Empty MonoBehaviour component that has no fields or behaviour of its own.
 */
using UnityEngine;

public class RateUs : MonoBehaviour {
}
