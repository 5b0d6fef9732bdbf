// Stand-in for Unity's Input System (not the package): actions bound to keys of a stand-in keyboard
// that the host presses and holds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button }

    public class InputActionMap
    {
        readonly List<InputAction> actions = new List<InputAction>();
        public InputActionMap(string name) { }
        public InputAction AddAction(string name, InputActionType type = InputActionType.Button, string binding = null)
        {
            InputAction action = new InputAction(name);
            if (binding != null) { action.AddBinding(binding); }
            actions.Add(action);
            return action;
        }
        public void Enable() { foreach (InputAction a in actions) { a.Enable(); } }
        public void Disable() { foreach (InputAction a in actions) { a.Disable(); } }
    }

    public class InputAction
    {
        internal static readonly List<InputAction> all = new List<InputAction>();
        internal static readonly HashSet<string> held = new HashSet<string>();

        public struct CallbackContext { public InputAction action { get; internal set; } }

        public struct CompositeSyntax
        {
            internal InputAction action;
            /// <summary>Binds a part of the composite ("Negative" or "Positive") to a key path.</summary>
            public CompositeSyntax With(string part, string path)
            {
                action.bindings.Add((Key(path), part == "Negative" ? -1 : 1));
                return this;
            }
        }

        readonly List<(string key, int sign)> bindings = new List<(string, int)>();
        readonly List<Action<CallbackContext>> handlers = new List<Action<CallbackContext>>();
        bool isEnabled;
        public string name { get; }

        public InputAction(string name) { this.name = name; all.Add(this); }
        static string Key(string path) => path.Substring(path.LastIndexOf('/') + 1);
        public void AddBinding(string path) { bindings.Add((Key(path), 1)); }
        public CompositeSyntax AddCompositeBinding(string composite) => new CompositeSyntax { action = this };

        /// <summary>A handler already added is ignored, as the Input System does.</summary>
        public event Action<CallbackContext> performed
        {
            add { if (!handlers.Contains(value)) { handlers.Add(value); } }
            remove { handlers.Remove(value); }
        }
        public void Enable() { isEnabled = true; }
        public void Disable() { isEnabled = false; }

        public T ReadValue<T>() where T : struct
        {
            float v = isEnabled ? bindings.Where(b => held.Contains(b.key)).Sum(b => b.sign) : 0;
            return (T)(object)v;
        }

        internal static void Press(string key)
        {
            foreach (InputAction a in all.Where(a => a.isEnabled && a.bindings.Any(b => b.key == key)).ToList())
            {
                foreach (var h in a.handlers.ToList()) { h(new CallbackContext { action = a }); }
            }
        }
    }
}
