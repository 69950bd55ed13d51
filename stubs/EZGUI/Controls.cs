// Stand-in for the EZ GUI controls: a click on an enabled control is a tap; values set from code call the delegates too.
using UnityEngine;

public interface IUIObject
{
}

public delegate void EZValueChangedDelegate(IUIObject obj);

public class AutoSpriteControlBase : MonoBehaviour, IUIObject
{
	public bool controlIsEnabled = true;
	EZValueChangedDelegate changed;

	public void AddValueChangedDelegate(EZValueChangedDelegate del)
	{
		changed += del;
	}

	public void SetValueChangedDelegate(EZValueChangedDelegate del)
	{
		changed = del;
	}

	protected void ValueChanged()
	{
		if (changed != null) {
			changed(this);
		}
	}

	protected virtual void Tap()
	{
		ValueChanged();
	}

	void OnMouseDown()
	{
		if (controlIsEnabled) {
			Tap();
		}
	}
}

public class UIButton : AutoSpriteControlBase
{
	public int state;

	public void SetState(int s)
	{
		state = s;
	}
}

public class UIStateToggleBtn : AutoSpriteControlBase
{
	string stateName = "Unchecked";

	public string StateName { get { return stateName; } }

	public void SetToggleState(string s)
	{
		stateName = s;
		ValueChanged();
	}

	protected override void Tap()
	{
		SetToggleState(stateName == "Checked" ? "Unchecked" : "Checked");
	}
}

public class UISlider : AutoSpriteControlBase
{
	public float defaultValue;
	float value;

	public float Value {
		get { return value; }
		set {
			this.value = System.Math.Clamp(value, 0f, 1f);
			ValueChanged();
		}
	}
}

public class SpriteText : MonoBehaviour
{
	public string Text;
}
