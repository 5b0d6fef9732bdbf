using UnityEngine.InputSystem;

/// <summary>
/// The input actions of the project's input asset, as Unity generates them: map General for play
/// and map FightFinish for the arrow keys of the code gate. Each map is enabled as a whole.
/// </summary>
public class Inputs
{
    public GeneralActions General { get; } = new GeneralActions();
    public FightFinishActions FightFinish { get; } = new FightFinishActions();

    public class GeneralActions
    {
        private readonly InputActionMap map = new InputActionMap("General");

        public InputAction Walk { get; }
        public InputAction Jump { get; }
        public InputAction Attack { get; }
        public InputAction EnvironmentRotation { get; }
        public InputAction MultiplicitySwitch { get; }

        public GeneralActions()
        {
            // Walk is a 1D axis: A reads -1 and D reads 1.
            Walk = map.AddAction("Walk", InputActionType.Value);
            Walk.AddCompositeBinding("1DAxis").With("Negative", "<Keyboard>/a").With("Positive", "<Keyboard>/d");
            Jump = map.AddAction("Jump", binding: "<Keyboard>/space");
            Attack = map.AddAction("Attack", binding: "<Keyboard>/f");
            EnvironmentRotation = map.AddAction("EnvironmentRotation", binding: "<Keyboard>/r");
            MultiplicitySwitch = map.AddAction("MultiplicitySwitch", binding: "<Keyboard>/tab");
        }

        public void Enable() { map.Enable(); }
        public void Disable() { map.Disable(); }
    }

    public class FightFinishActions
    {
        private readonly InputActionMap map = new InputActionMap("FightFinish");

        public InputAction Left { get; }
        public InputAction Right { get; }
        public InputAction Up { get; }
        public InputAction Down { get; }

        public FightFinishActions()
        {
            Left = map.AddAction("Left", binding: "<Keyboard>/leftArrow");
            Right = map.AddAction("Right", binding: "<Keyboard>/rightArrow");
            Up = map.AddAction("Up", binding: "<Keyboard>/upArrow");
            Down = map.AddAction("Down", binding: "<Keyboard>/downArrow");
        }

        public void Enable() { map.Enable(); }
        public void Disable() { map.Disable(); }
    }
}
