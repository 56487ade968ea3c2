/*
 * Turns axis input into movement each frame while joystickEnabled is set. Axes come from
 * CrossPlatformInputManager, with a keyboard fallback, and are clamped to optional ranges. They
 * then go through onJoystickEvent to Move_HV, or to Move_HVZ when useAxisYMove is set. The last
 * values are kept in m_JoysticCurrentValue, which Joystick_GetDirction turns into a
 * camera-relative world direction.
 */
using System;
using UnityEngine;

namespace PelviZa
{
    public partial class GMEntity : IDisposable, XCullingGroup.ICulling
    {
        public bool joystickEnabled { get; set; }

        public bool moveDirLimit { get; set; }

        public Vector2 moveDirH { get; set; }

        public Vector2 moveDirV { get; set; }

        public void DirLimit_Actived(bool isLimit, Vector2 vh, Vector2 vv)
        {
            this.moveDirLimit = isLimit;
            this.moveDirH = vh;
            this.moveDirV = vv;
        }

        private void Joystick_Update(float deltaTime)
        {
            if (!this.joystickEnabled)
            {
                return;
            }
            
            float hValue = CrossPlatformInputManager.GetAxisHorizontal();
            float vValue = CrossPlatformInputManager.GetAxisVertical();
            float zValue = CrossPlatformInputManager.GetAxisVectorZ();
            // The keyboard is used per axis only when the virtual axis is exactly zero, and only
            // its sign is kept. For example, 0.4 becomes 1 and -0.2 becomes -1.
            if (hValue == 0f)
            {
                hValue = UnityEngine.Input.GetAxis("Horizontal");
                hValue = (hValue > 0f ? 1 : (hValue < 0f ? -1 : 0));
            }
            if (vValue == 0f)
            {
                vValue = UnityEngine.Input.GetAxis("Vertical");
                vValue = (vValue > 0f ? 1 : (vValue < 0f ? -1 : 0));
            }
            // Each axis is clamped to [x, y] of its limit vector. For example, moveDirH (0,1)
            // turns a left input of -1 into 0, which blocks leftward movement.
            if (moveDirLimit)
            {
                float hMin = moveDirH.x;
                float hMax = moveDirH.y;
                float vMin = moveDirV.x;
                float vMax = moveDirV.y;
                if (hValue > hMax || hValue < hMin)
                {
                    if (hValue > hMax)
                    {
                        hValue = hMax;
                    }
                    else
                    {
                        hValue = hMin;
                    }
                }
                if (vValue > vMax || vValue < vMin)
                {
                    if (vValue > vMax)
                    {
                        vValue = vMax;
                    }
                    else
                    {
                        vValue = vMin;
                    }
                }
            }
            m_JoysticCurrentValue.Set(hValue, vValue, zValue);
            // Moves while any axis is nonzero or differs from last frame. On release, one zero
            // move is sent, and after that no calls are made while idle.
            if (hValue != 0f || vValue != 0f || zValue != 0f || m_JoystickLastValue.x != hValue || m_JoystickLastValue.y != vValue || m_JoystickLastValue.z != zValue)
            {
                if (this.onJoystickEvent != null)
                {
                    try
                    {
                        // A handler returning false cancels the input: a zero move is sent
                        // instead. If the handler throws, the exception is logged and the input is
                        // still applied.
                        if (!this.onJoystickEvent(hValue, vValue))
                        {
                            if (useAxisYMove)
                            {
                                this.Move_HVZ(0f, 0f, 0f);
                            }
                            else
                            {
                                this.Move_HV(0f, 0f, 0f);
                            }
                            this.m_JoystickLastValue.Set(hValue, vValue, zValue);
                            return;
                        }
                    }
                    catch (System.Exception _ex)
                    {
                        XLogger.ERROR(_ex.ToString());
                    }
                }
                if (useAxisYMove)
                {
                    this.Move_HVZ(hValue, vValue, zValue);
                }
                else
                {
                    this.Move_HV(hValue, vValue, 0f);
                }
            }
            m_JoystickLastValue.Set(hValue, vValue, zValue);
        }

        private Vector3 Joystick_GetDirction()
        {
            // Lengths above 1 are clamped. For example, (1,1) becomes about (0.707,0.707), so
            // diagonals are not faster; smaller analog values are kept.
            if (m_JoysticCurrentValue.sqrMagnitude > 1f)
            {
                m_JoysticCurrentValue.Normalize();
            }

            Transform trans = XCamera.mainCameraTransform;
            // Camera right is scaled by x. Camera forward is scaled component by component by a
            // vector chosen by useAxisYMove, normalized again, and scaled by y.
            return trans.right * m_JoysticCurrentValue.x + Vector3.Scale(trans.forward, useAxisYMove ? m_Move_AxisY_Vector3 : m_Move_Temp_Vector3).normalized * m_JoysticCurrentValue.y;
        }

        private void Joystick_Release()
        {
            this.joystickEnabled = false;
            this.onJoystickEvent = null;
            this.moveDirLimit = false;
            this.moveDirH = Vector2.zero;
            this.moveDirV = Vector2.zero;
        }
    }
}
