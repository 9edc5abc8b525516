// Stand-in for the outside button component the scripts use: a plain Button.
public class AdvancedButton : UnityEngine.UI.Button
{
}
