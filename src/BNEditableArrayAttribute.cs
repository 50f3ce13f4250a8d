/*
 * An empty PropertyAttribute marker that lets a property drawer pick out the fields it tags.
 */
using UnityEngine;
using System;

[Serializable]
public class BNEditableArrayAttribute : PropertyAttribute {
	public BNEditableArrayAttribute() {
	}
}
