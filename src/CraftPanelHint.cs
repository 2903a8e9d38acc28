using DRARITEC.Manipulation.Controllers;
using DRARITEC.UI;
using UnityEngine;
using UnityEngine.UI;

public class CraftPanelHint : PanelHint
{
	/// <summary>
	/// Shown in whole seconds.
	/// </summary>
	public int HintTimeSeconds = 5;
	public GameObject CraftHolder;
	public Image CraftIcon;
	
	private Panels _panels;

	private Panels Panels
	{
		get
		{
			// Looked up lazily, including inactive children, on first use.
			if (!_panels)
				_panels = GameplayInterface.Instance.GetComponentInChildren<Panels>(true);
			return _panels;
		}
	}

	protected override void Start()
	{
		base.Start();
		Panels.OnVisiblePanel += OnVisiblePanel;
	}

	/// <summary>
	/// Hides the hint whenever the tray is hidden. Showing the tray does not bring the hint back.
	/// </summary>
	private void OnVisiblePanel(bool visible)
	{
		if (!visible)
			CraftHolder.SetActive(visible);
	}

	/// <summary>
	/// Without an icon only the holder is shown or hidden. With one, the holder moves to the icon's x
	/// while keeping its own y and z, and shows the craft item's sprite of a craft icon.
	/// </summary>
	public override void Activate(bool Active, PanelIcon icon = null)
	{
		CraftMovableObject craftMovable = icon != null ? icon.MovableObject as CraftMovableObject : null;
		Sprite sprite = craftMovable != null ? craftMovable.GetCraftItemSprite() : null;
		if (CraftHolder != null)
			CraftHolder.SetActive(Active);

		if (sprite != null && CraftIcon != null)
			CraftIcon.sprite = sprite;

		if (icon == null)
			return;

		Vector3 holderPos = CraftHolder.transform.position;
		holderPos.x = icon.transform.position.x;
		CraftHolder.transform.position = holderPos;
	}
}
