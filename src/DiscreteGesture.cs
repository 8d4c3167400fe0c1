/*
 * Declares a finger gesture type that adds no members of its own.
 */
using UnityEngine;

public class DiscreteGesture : FingerGesture { }
