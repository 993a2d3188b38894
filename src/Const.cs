/*
 * Empty class with only a parameterless constructor and no constants.
 */
using UnityEngine;

public class Const
{
	public Const()
	{
	}
}
