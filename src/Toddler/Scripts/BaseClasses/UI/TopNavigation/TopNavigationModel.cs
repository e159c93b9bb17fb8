/*
 * Model for the top navigation bar; it holds no data and does nothing on destroy.
 */
using UnityEngine;
using BelmeZa;

public class TopNavigationModel : BaseModel
{
	public TopNavigationModel() { }
	
	protected override void Destroy(){}
}
