/*
 * Marker component whose type lets tutorial code find arrows under objects.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour {
}
