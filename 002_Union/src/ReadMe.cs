/*
 * Declares an empty internal class with no members or behavior.
 */
using UnityEngine;
using UnityEngine.UI;

internal class ReadMe 
{
}
