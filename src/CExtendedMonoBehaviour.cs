/*
 * Gives derived behaviours cached access to the GameObject, Transform and common physics,
 * rendering and UI components on the same object, plus a shared flag raised when the application
 * quits. Each accessor pairs a private backing property with an inited flag. The first read
 * fetches the component and caches it, setting the flag only if the result is non-null; otherwise
 * it logs the object's name and the component type. Later reads return the cached reference
 * without fetching it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class CExtendedMonoBehaviour : MonoBehaviour
{
  #region Properties

  /// <summary>
  /// Static, so it is shared by every subclass instance; it is set in OnApplicationQuit and nothing
  /// here sets it back to false.
  /// </summary>
  public static bool IsQuiting { get; private set; }


  private Transform transformComponent { get; set; }
  /// <summary>
  /// Stays false until a lookup succeeds; the backing reference alone cannot tell "not fetched yet"
  /// from "fetched and missing", since both are null.
  /// </summary>
  private bool transInited { get; set; }
  protected Transform trans
  {
    get
    {
      // Because the flag is set only on success, a missing component is fetched and logged again
      // on every read rather than once.
      if (!transInited)
      {
        transformComponent = transform;
        // Uses Unity's object truth test, which is false for null and for destroyed objects.
        if (transformComponent)
          transInited = true;
        else
          Debug.Log($"Na objektu {gameObject.name} není poažadovaná komponenta {nameof(Transform)}");
      }
      // Once cached, the reference is returned without being checked again, so a component
      // destroyed later is not looked up again.
      return transformComponent;
    }
  }

  private GameObject gameObjectComponent { get; set; }
  private bool gameObjectInited { get; set; }
  protected GameObject gObject
  {
    get
    {
      if (!gameObjectInited)
      {
        gameObjectComponent = gameObject;
        if (gameObjectComponent)
          gameObjectInited = true;
        else
          Debug.Log($"Na objektu {gameObject.name} není poažadovaná komponenta {nameof(Transform)}");
      }
      return gameObjectComponent;
    }
  }

  private Animator animComponent { get; set; }
  private bool animInited { get; set; }
  protected Animator anim
  {
    get
    {
      if (!animInited)
      {
        // GetComponent searches only this GameObject, not its parents or children; the same holds
        // for every accessor below.
        animComponent = GetComponent<Animator>();
        if (animComponent)
          animInited = true;
        else
          Debug.Log($"Na objektu {gameObject.name} není poažadovaná komponenta {nameof(Animator)}");
      }
      return animComponent;
    }
  }

  private Camera cameraComponent { get; set; }
  private bool cameraInited { get; set; }
  protected Camera camera
  {
    get
    {
      if (!cameraInited)
      {
        cameraComponent = GetComponent<Camera>();
        if (cameraComponent)
          cameraInited = true;
        else
          Debug.Log($"Na objektu {gameObject.name} není poažadovaná komponenta {nameof(Camera)}");
      }
      return cameraComponent;
    }
  }

  private Collider colliderComponent { get; set; }
  private bool colliderInited { get; set; }
  protected Collider collider
  {
    get
    {
      if (!colliderInited)
      {
        // Collider is a base type, so this returns the first attached collider of any shape.
        colliderComponent = GetComponent<Collider>();
        if (colliderComponent)
          colliderInited = true;
        else
          Debug.Log($"Na objektu {gameObject.name} není poažadovaná komponenta {nameof(Collider)}");
      }
      return colliderComponent;
    }
  }

  private Renderer rendComponent { get; set; }
  private bool rendInited { get; set; }
  protected Renderer rend
  {
    get
    {
      if (!rendInited)
      {
        rendComponent = GetComponent<Renderer>();
        if (rendComponent)
          rendInited = true;
        else
          Debug.Log($"Na objektu {gameObject.name} není poažadovaná komponenta {nameof(Renderer)}");
      }
      return rendComponent;
    }
  }

  private Rigidbody rigidComponent { get; set; }
  private bool rigidInited { get; set; }
  protected Rigidbody rigid
  {
    get
    {
      if (!rigidInited)
      {
        rigidComponent = GetComponent<Rigidbody>();
        if (rigidComponent)
          rigidInited = true;
        else
          Debug.Log($"Na objektu {gameObject.name} není poažadovaná komponenta {nameof(Rigidbody)}");
      }
      return rigidComponent;
    }
  }

  private CharacterController characterControllerComponent { get; set; }
  private bool characterControllerInited { get; set; }
  protected CharacterController characterController
  {
    get
    {
      if (!characterControllerInited)
      {
        characterControllerComponent = GetComponent<CharacterController>();
        if (characterControllerComponent)
          characterControllerInited = true;
        else
          Debug.Log($"Na objektu {gameObject.name} není poažadovaná komponenta {nameof(CharacterController)}");
      }
      return characterControllerComponent;
    }
  }

  private RectTransform rectTransComponent { get; set; }
  private bool rectTransInited { get; set; }
  protected RectTransform rectTrans
  {
    get
    {
      if (!rectTransInited)
      {
        // On an object with a plain Transform this finds nothing, so the lookup and log repeat on
        // each read.
        rectTransComponent = GetComponent<RectTransform>();
        if (rectTransComponent)
          rectTransInited = true;
        else
          Debug.Log($"Na objektu {gameObject.name} není poažadovaná komponenta {nameof(RectTransform)}");
      }
      return rectTransComponent;
    }
  }

  private Image imageComponent { get; set; }
  private bool imageInited { get; set; }
  protected Image image
  {
    get
    {
      if (!imageInited)
      {
        imageComponent = GetComponent<Image>();
        if (imageComponent)
          imageInited = true;
        else
          Debug.Log($"Na objektu {gameObject.name} není poažadovaná komponenta {nameof(Image)}");
      }
      return imageComponent;
    }
  }

  private Button buttonComponent { get; set; }
  private bool buttonInited { get; set; }
  protected Button button
  {
    get
    {
      if (!buttonInited)
      {
        buttonComponent = GetComponent<Button>();
        if (buttonComponent)
          buttonInited = true;
        else
          Debug.Log($"Na objektu {gameObject.name} není poažadovaná komponenta {nameof(Button)}");
      }
      return buttonComponent;
    }
  }

  private Text textComponent { get; set; }
  private bool textInited { get; set; }
  protected Text text
  {
    get
    {

      if (!textInited)
      {
        textComponent = GetComponent<Text>();
        if (textComponent)
          textInited = true;
        else
          Debug.Log($"Na objektu '{gameObject.name}' není poažadovaná komponenta '{nameof(Text)}'");
      }
      return textComponent;
    }
  }

  #endregion


  /// <summary>
  /// Virtual: an override that does not call the base method leaves IsQuiting false.
  /// </summary>
  protected virtual void OnApplicationQuit()
  {
    IsQuiting = true;
  }
}
