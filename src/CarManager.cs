/*
 * Holds the list of cars and maps a selection index to a car id and back.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarManager : SingleMonoBehaviour<CarManager>
{
	public List<CarProperties> carProperties = new List<CarProperties>();

	public static int GetCarIdBySelectionIndex(int i)
	{
		return Instance.carProperties[i].id;
	}

	/// <summary>
	/// -1 when no car has that id.
	/// </summary>
	public static int GetSelectionIndexByCarId(int id)
	{
		// FindIndex returns the first match, so with duplicate ids the lowest index wins.
		return Instance.carProperties.FindIndex(c => c.id == id);
	}
}
