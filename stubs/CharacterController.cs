// Stand-in for Unity's standard first-person controller (CharacterMotor, FPSInputController, MouseLook):
// plain components, which the avatar only turns on and off.
using UnityEngine;

public class CharacterMotor : MonoBehaviour { }
public class FPSInputController : MonoBehaviour { }
public class MouseLook : MonoBehaviour { }
