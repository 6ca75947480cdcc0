/*
 * Holds the star and coin target points that flight effects aim at, exposed through a static
 * instance set in Awake.
 */
using System.Collections.Generic;
using QuadeVo.AtoB;
using UnityEngine;

public class AtoBReceiver : MonoBehaviour
{
	public static AtoBReceiver instance;
	
	public List<BesierPointInput> StarInputs;
	public BesierPointInput CoinInput;
	
	private void Awake()
	{
		instance = this;
	}
}
