/*
 * Base class for a touchable GUI button that shows a normal sprite or an optional highlight sprite
 * as its input element reports touches, and calls overridable hooks on select and release. Awake
 * sets the first sprite, and Start then subscribes to the input events. Subclasses extend it
 * through the Internal, HandleSelected, HandleReleased and Clear methods. A release only counts if
 * the press began on this control.
 */
using UnityEngine;


public class CGuiControl : MonoBehaviour 
{
  public  tk2dSprite              m_Texture;
  public  tk2dSprite              m_TextureLeapOver;
  public  CInputHandleElement    m_InputHandleElement;

  public  AudioSource             m_SoundSelect;

  protected  bool    m_IsEnabled = false;
  protected  bool    m_IsSelected;

  void Start()
  {
	m_InputHandleElement.OnTouched += HandleM_InputHandleElementOnTouched;
    m_InputHandleElement.OnTouchLost += HandleM_InputHandleElementOnTouchLost;
    m_InputHandleElement.OnSelected += HandleM_InputHandleElementOnSelected;
    m_InputHandleElement.OnReleased += HandleM_InputHandleElementOnReleased;

    this.StartInternal();
  }

  virtual protected void  StartInternal(){}

  void Awake()
  {
    this.SetTexture();
    this.AwakeInternal();
  }

  virtual protected void AwakeInternal(){}

  // Handler

  void HandleM_InputHandleElementOnSelected(GameObject sender, Vector3 position)
  {
    m_IsSelected = true;
    this.HandleSelected();
  }

  void HandleM_InputHandleElementOnReleased(GameObject sender, Vector3 position)
  {
    this.SetTexture();

    // HandleReleased runs only when the press started here and the touch is still over the control
    // and touchable; otherwise the selection is just cleared.
    if(m_IsSelected == true)
    {
      m_IsSelected = false;
      if(m_InputHandleElement.IsTouched() == true && m_InputHandleElement.m_TouchCollider.m_Touchable == true)
        this.HandleReleased();
    }
  }

  void HandleM_InputHandleElementOnTouchLost(GameObject sender, Vector3 position)
  {
    this.SetTexture();
  }

  void HandleM_InputHandleElementOnTouched(GameObject sender, Vector3 position)
  {
    this.SetTexture();
  }

  // interface

  public void SetEnabled(bool isEnabled){
    // Disabling clears the collider's touchable flag, which both IsInputOver and the release check
    // read, so a disabled control stays on its normal sprite and ignores releases.
    m_InputHandleElement.m_TouchCollider.m_Touchable = isEnabled;
    this.SetTexture();
  }

  virtual public bool  IsSelected()
  {
    return  m_IsSelected;
  }

  virtual protected bool  IsInputOver()
  {
    return  m_InputHandleElement.IsTouched() == true && m_InputHandleElement.m_TouchCollider.m_Touchable == true && m_IsSelected == true;
  }

  // Impl.

  static protected void  SetTexture(tk2dSprite texture, bool isActive)
  {
    // A null sprite is skipped.
    if(texture != null)
    {
      texture.gameObject.SetActive(isActive);
    }
  }

  virtual protected void SetTexture()
  {
    bool isInputOver = this.IsInputOver();

    // With no highlight sprite, the normal sprite stays visible in every state.
    if(m_TextureLeapOver != null)
    {
      SetTexture(m_Texture, !isInputOver);
      SetTexture(m_TextureLeapOver, isInputOver);
    }
    else
    {
      SetTexture(m_Texture, true);
    }
  }

  virtual protected void  HandleSelected()
  {
  }

  virtual protected void  HandleReleased()
  {
  }

  void OnDestroy()
  {
    // Clear gives subclasses a place to tear down when the object is destroyed.
    this.Clear();
  }

  virtual protected void  Clear()
  {
  }
}
