using UnityEngine;
using System.Collections;

/// <summary>
/// Shows a character from CharacterGenerator, rebuilding it or only swapping parts whenever new
/// configuration is ready.
/// </summary>
public class CharacterRenvorix : MonoBehaviour {
  private const float fadeLength = 0.6f; // fade length for cross fading animations
  /// <summary>
  /// The last instance to wake becomes this shared reference.
  /// </summary>
  public static CharacterRenvorix mainCharacter;
  public string character;
  public string config;
  [HideInInspector]
  public GameObject characterGO;
  [HideInInspector]
  public CharacterGenerator generator;
  public string anim = "walk";
  public bool newCharacterRequested = true; // whether we must create a new swappable part or load a new configuration
  public bool usingLatestConf = false;
  public string nonLoopingAnimationToPlay = null; // name of a non-looping animation to play for a character

  void Awake() {
    mainCharacter = this;
  }
  /// <summary>
  /// Waits for the generator's shared resources before a generator can be created.
  /// </summary>
  IEnumerator Start() {
    while (!CharacterGenerator.ReadyToUse) {
      yield return 0;
    }
    if (character == "") {
      // no preset character requested, start with a random one
      generator = CharacterGenerator.CreateWithRandomConfig();
    } else {
      if (config == "") {
        // if a preset character is requested but no preset config, load a random config for it
        generator = CharacterGenerator.CreateWithRandomConfig(character);
      } else {
        // if a preset character and preset config is requested, load it (this is used for per-scene configs)
        generator = CharacterGenerator.CreateWithConfig(character+"|"+config);
      }
    }
  }
  void Update () {
    if (generator == null) {
      return; // wait until initialized
    }
    // if there are new configuration changes, modify the component GameObject accordingly
    if (usingLatestConf) {
      return;
    }
    if (!generator.ConfigReady) {
      return;
    }
    usingLatestConf = true;
    if (newCharacterRequested) {
      // request a new character build (resources are loaded and re-generated)
      Destroy (characterGO);
      characterGO = generator.Generate();
      characterGO.layer = LayerMask.NameToLayer("Default");
      // The collider gives SpinWithMouse something to hit for mouse rotation.
      characterGO.AddComponent<BoxCollider>();
      var rotator = characterGO.AddComponent<SpinWithMouse>();
      rotator.speed = 1f;
      characterGO.transform.parent = transform;
      characterGO.transform.localPosition = Vector3.zero;
      characterGO.transform.localRotation = Quaternion.identity;
      characterGO.animation.Play(anim);
      characterGO.animation[anim].wrapMode = WrapMode.Loop;
      newCharacterRequested = false;
    } else {
      
      // just changing a swappble part or the configuration file was changed on a per-scene basis, do not reload resources or re-generate the character
      characterGO = generator.Generate(characterGO);
      if (!string.IsNullOrEmpty(nonLoopingAnimationToPlay)){
        // overlay an animation for a new outfit or something like that
        characterGO.animation[nonLoopingAnimationToPlay].layer = 1;
        characterGO.animation.CrossFade(nonLoopingAnimationToPlay, fadeLength);
        nonLoopingAnimationToPlay = null;
      }
    }
  }
}
