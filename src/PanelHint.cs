/*
 * Base for hints shown by an ObjectsPanel on the same GameObject. In Start it registers itself in
 * the panel's PanelHints under its HintType; its other methods are empty or always return true.
 */
using DRARITEC.Generic.Extensions;
using DRARITEC.Manipulation.Interfaces;
using UnityEngine;

[RequireComponent(typeof(DRARITEC.UI.ObjectsPanel))]
public class PanelHint : MonoBehaviour, IActivatable
{
	private DRARITEC.UI.ObjectsPanel _panel;
	public DRARITEC.UI.ObjectsPanel.HintType HintType;

	protected virtual void Start()
	{
		_panel = GetComponent<global::DRARITEC.UI.ObjectsPanel>();
		_panel.PanelHints.ModifyOrAdd(HintType, this);
	}

	public virtual void Activate(bool Active, DRARITEC.UI.PanelIcon icon)
	{
		
	}

	public bool IsActive()
	{
		return true;
	}

	public virtual void Activate(bool active)
	{
		
	}

	public virtual void Deactivate()
	{
		
	}

	public virtual void Activate()
	{
		
	}
}
