/*
 * Controls create VirtualAxis and VirtualButton objects, register them here, then push values
 * through Update or Pressed and Released. Readers call GetAxis or GetButton, which look the name
 * up on each call. GetAxis sums the axis value with every pressed button aimed at that axis, and
 * Remove on either object unregisters its name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Virtual input that on-screen controls feed: joysticks update named virtual axes, buttons are
/// pressed and released, and a pressed button adds its value to the axis it names. The game reads
/// the horizontal, vertical and Z (up/down) axes. Names are registered once; a second control
/// with the same name takes the registered one by reference.
/// </summary>
public static class CrossPlatformInputManager
{
    public const string HorizontalAxisName = "Horizontal";
    public const string VerticalAxisName = "Vertical";
    public const string VectorZAxisName = "VectorZ";

    /// <summary>
    /// These dictionaries are static, so registrations outlive scenes until they are removed; names
    /// are compared case-sensitively by the default string comparer.
    /// </summary>
    private static readonly Dictionary<string, VirtualAxis> s_Axes = new Dictionary<string, VirtualAxis>();
    private static readonly Dictionary<string, VirtualButton> s_Buttons = new Dictionary<string, VirtualButton>();

    public static bool AxisExists(string name)
    {
        return s_Axes.ContainsKey(name);
    }

    public static bool ButtonExists(string name)
    {
        return s_Buttons.ContainsKey(name);
    }

    public static void RegisterVirtualAxis(VirtualAxis axis)
    {
        // A duplicate is logged and ignored, so the first axis registered under a name stays in
        // place.
        if (s_Axes.ContainsKey(axis.name))
        {
            Debug.LogError("There is already a virtual axis named " + axis.name + " registered.");
            return;
        }
        s_Axes.Add(axis.name, axis);
    }

    public static void RegisterVirtualButton(VirtualButton button)
    {
        if (s_Buttons.ContainsKey(button.name))
        {
            Debug.LogError("There is already a virtual button named " + button.name + " registered.");
            return;
        }
        s_Buttons.Add(button.name, button);
    }

    public static void UnRegisterVirtualAxis(string name)
    {
        // Removing a name that is not registered does nothing.
        s_Axes.Remove(name);
    }

    public static void UnRegisterVirtualButton(string name)
    {
        s_Buttons.Remove(name);
    }

    public static VirtualAxis VirtualAxisReference(string name)
    {
        VirtualAxis axis;
        // Null when the name is not registered. Callers share the registered object, so an Update
        // through it changes what GetAxis returns.
        return s_Axes.TryGetValue(name, out axis) ? axis : null;
    }

    public static VirtualButton VirtualButtonReference(string name)
    {
        VirtualButton button;
        return s_Buttons.TryGetValue(name, out button) ? button : null;
    }

    // The axis's value plus the values of the pressed buttons that name it.
    public static float GetAxis(string name)
    {
        VirtualAxis axis;
        // An unregistered axis counts as 0, but pressed buttons naming it still add up. Example:
        // axis Horizontal at 0.5 plus a pressed button for Horizontal with value -1 gives -0.5.
        // Nothing is clamped, so two pressed buttons of +1 give 2.
        float value = s_Axes.TryGetValue(name, out axis) ? axis.GetValue : 0f;
        foreach (VirtualButton button in s_Buttons.Values)
        {
            if (button.GetButton && button.axisName == name)
            {
                value += button.value;
            }
        }
        return value;
    }

    public static bool GetButton(string name)
    {
        VirtualButton button;
        // False both for an unknown name and for a released button.
        return s_Buttons.TryGetValue(name, out button) && button.GetButton;
    }

    public static float GetAxisHorizontal()
    {
        return GetAxis(HorizontalAxisName);
    }

    public static float GetAxisVertical()
    {
        return GetAxis(VerticalAxisName);
    }

    public static float GetAxisVectorZ()
    {
        return GetAxis(VectorZAxisName);
    }

    public class VirtualAxis
    {
        private float m_Value;

        public VirtualAxis(string name)
        {
            this.name = name;
        }

        public string name { get; private set; }

        public float GetValue
        {
            get { return m_Value; }
        }

        /// <summary>
        /// Stores the value as given, with no range check.
        /// </summary>
        public void Update(float value)
        {
            m_Value = value;
        }

        public void Remove()
        {
            // Unregisters by name, so it removes whatever axis is registered under that name, even
            // if that is another object.
            UnRegisterVirtualAxis(name);
        }
    }

    public class VirtualButton
    {
        private bool m_Pressed;

        public VirtualButton(string name, string axisName, float value)
        {
            this.name = name;
            this.axisName = axisName;
            // value is what GetAxis adds to axisName while the button is held down.
            this.value = value;
        }

        public string name { get; private set; }

        public string axisName { get; private set; }

        public float value { get; private set; }

        public bool GetButton
        {
            get { return m_Pressed; }
        }

        public void Pressed()
        {
            m_Pressed = true;
        }

        public void Released()
        {
            m_Pressed = false;
        }

        public void Remove()
        {
            UnRegisterVirtualButton(name);
        }
    }
}
