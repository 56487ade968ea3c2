using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace XGUI
{
	/// <summary>
	/// Feeds a virtual button in CrossPlatformInputManager from UI pointer events, so touch buttons
	/// read like regular input buttons.
	/// </summary>
	public class XJoystickButton : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler, XIEvent
	{
		public string ButtonName { get; set; }							// The name given to the Virtual Button
		public string AxisName = "Horizontal";						  // The name of the axis
		public float value;												// The value of the Button
		private CrossPlatformInputManager.VirtualButton m_VerticalVirtualButton;
		public UnityAction<bool> OnPointer;
		
		void OnEnable()
		{
			// The virtual button is keyed by the GameObject name, so two enabled objects with the
			// same name share one button.
			ButtonName = GetComponent<RectTransform>().name; // set the button name to this object's name
			CreateVirtualButton();
		}
		
		void Start()
		{
			
		}
		
		void CreateVirtualButton()
		{
			// A button already registered under this name is reused, not registered twice.
			if (!CrossPlatformInputManager.ButtonExists(ButtonName))
			{
				m_VerticalVirtualButton = new CrossPlatformInputManager.VirtualButton(ButtonName, AxisName, value);// create a new VirtualButton
				CrossPlatformInputManager.RegisterVirtualButton(m_VerticalVirtualButton);
			}
			else
			{
				m_VerticalVirtualButton = CrossPlatformInputManager.VirtualButtonReference(ButtonName); 
			}
		}


		// Events to handle user interaction
		public void OnPointerDown(PointerEventData eventData)
		{
			if (OnPointer != null)
			{
				OnPointer(true);
			}

			if (m_VerticalVirtualButton == null)
			{
				CreateVirtualButton();
			}
			// The button is created lazily here in case a press arrives before OnEnable has run.
			m_VerticalVirtualButton.Pressed();
		}


		public void OnPointerUp(PointerEventData eventData)
		{
			if (OnPointer != null)
			{
				OnPointer(false);
			}

			if (m_VerticalVirtualButton == null)
			{
				CreateVirtualButton();
			}
			m_VerticalVirtualButton.Released();
		}


		// Release the virtual button when disabled
		void OnDisable()
		{
			// Releasing on disable keeps the button from staying pressed when the object is hidden
			// mid-press.
			if (m_VerticalVirtualButton != null)
			{
				m_VerticalVirtualButton.Released();
			}
		}

		public void ClearEvent()
		{
			OnPointer = null;
		}
	}
}
