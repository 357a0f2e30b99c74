/*
 * Makes turbine readouts flicker. Every frame, each label has a small chance to show its base
 * value shifted by -1, 0 or +1; otherwise it keeps its last text. The loop runs for as long as the
 * coroutine lives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TurbineRandomizer : MonoBehaviour 
{
	[SerializeField]
	List<UILabelNGUI2> m_rotationSpeeds;

	[SerializeField]
	List<UILabelNGUI2> m_temperatures;

	[SerializeField]
	List<UILabelNGUI2> m_eops;

	// Use this for initialization
	public void Start () 
	{
		StartCoroutine (Randomize ());
	}

	IEnumerator Randomize ( )
	{
		while ( true )
		{
			foreach( UILabelNGUI2 rotationLabel in m_rotationSpeeds)
			{
				int value = (int)(Random.value * 100);
				// Maps the 0 to 100 roll to an offset: 99 or 100 gives +1, 0 or 1 gives -1, 46
				// gives 0, and anything else gives 2, meaning leave the label unchanged. A roll of
				// 99 on a rotation label shows 501rpm.
				value = value > 98 ?  1 : value < 2 ? -1 : (value > 45 && value < 47) ?  0 : 2;

				if ( value != 2)
				{
					rotationLabel.text = "RotationSpeed : " + (500 + value) + "rpm";
				}
			}

			foreach( UILabelNGUI2 tempLabel in m_temperatures)
			{
				int value = (int)(Random.value * 100);
				value = value > 98 ?  1 : value < 2 ? -1 : (value > 45 && value < 47) ?  0 : 2;
				
				if ( value != 2)
				{
					tempLabel.text = "Temp : " + (70 + value) + "°C";
				}
			}

			foreach( UILabelNGUI2 eopLabel in m_eops)
			{
				int value = (int)(Random.value * 100);
				value = value > 98 ?  1 : value < 2 ? -1 : (value > 45 && value < 47) ?  0 : 2;
				
				if ( value != 2)
				{
					eopLabel.text = "EOP : " + (1000 + value) + "mW";
				}
			}

			yield return null;
		}
	}
}
