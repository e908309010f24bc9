// Stand-in for the Unity packages the game uses: the Input System's InputAction (the host sets a
// device's value), TextMeshPro's and UI's text fields, and Cinemachine's impulse source and virtual
// camera. Nothing is read from a device or drawn.
using System;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public struct CallbackContext
        {
            public double startTime;
            public double time;
        }

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> canceled;
        object value;
        bool enabled, active;
        double startTime;

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;

        public T ReadValue<T>() where T : struct => value is T read ? read : default;

        // For the host: started fires when the value turns non-zero, canceled when it is zero again.
        public void SetValue<T>(T newValue) where T : struct
        {
            value = newValue;
            bool on = !newValue.Equals(default(T));
            if (!enabled || on == active) return;
            active = on;
            if (on)
            {
                startTime = Time.unscaledNow;
                started?.Invoke(new CallbackContext { startTime = startTime, time = startTime });
            }
            else
            {
                canceled?.Invoke(new CallbackContext { startTime = startTime, time = Time.unscaledNow });
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}

namespace Cinemachine
{
    public class CinemachineImpulseSource : UnityEngine.Behaviour
    {
        // How many impulses were generated.
        public int impulses;

        public void GenerateImpulse() => impulses++;
    }

    public class CinemachineVirtualCamera : UnityEngine.Behaviour { }
}
