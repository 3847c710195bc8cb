/*
 * Runs the match AI for two teams of two players. On the first Update it links each team to its
 * opponent and each player to its team and teammate, and it sets both players' type to AI_GESTURE
 * or AI from the team's useGestures flag. Later calls skip this setup. Every call then updates the
 * teams whose flags allow it and draws debug output when ManagerGame is verbose.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

[System.Serializable]
public class VolleyAI 
{
	public bool updateTeam1 = true;
	public bool updateTeam2 = true;


	public List<PlayerAI> players;
	public List<TeamAI> teams;
	bool startup;

	public VolleyAI()
	{
		startup = false;
	}

	public void Update()
	{
		// Needs teams and each team's players list to hold at least two entries, since indexes 0
		// and 1 are used directly.
		if (startup==false)
		{
			teams[0].other = teams[1];

			teams[0].players[0].team = teams[0];
			teams[0].players[0].other = teams[0].players[1];

			teams[0].players[1].team = teams[0];
			teams[0].players[1].other = teams[0].players[0];


			teams[1].other = teams[0];

			teams[1].players[0].team = teams[1];
			teams[1].players[0].other = teams[1].players[1];

			teams[1].players[1].team = teams[1];
			teams[1].players[1].other = teams[1].players[0];	


			if (teams[0].useGestures)
			{
				teams[0].players[0].type = PlayerAI.PlayerType.AI_GESTURE;
				teams[0].players[1].type = PlayerAI.PlayerType.AI_GESTURE;
			}
			else
			{
				teams[0].players[0].type = PlayerAI.PlayerType.AI;
				teams[0].players[1].type = PlayerAI.PlayerType.AI;
			}



			if (teams[1].useGestures)
			{
				teams[1].players[0].type = PlayerAI.PlayerType.AI_GESTURE;
				teams[1].players[1].type = PlayerAI.PlayerType.AI_GESTURE;
			}
			else
			{
				teams[1].players[0].type = PlayerAI.PlayerType.AI;
				teams[1].players[1].type = PlayerAI.PlayerType.AI;
			}


			startup = true;
		}
		
		// The flags are read on every call, so a team can be stopped or resumed at any time
		// without repeating the setup.
		if(updateTeam1)
			teams[0].Update();
		
		if(updateTeam2)
			teams[1].Update();

		if(ManagerGame.instance.verbose)
		{
			
			teams[0].DrawDebug();
			teams[1].DrawDebug();			
		}
	}


}
