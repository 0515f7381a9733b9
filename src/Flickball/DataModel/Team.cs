/*
 * Builds starting formations: GetPreset fills a new Team with a goalkeeper pose plus ten outfield
 * positions and rotations, and GetRandom picks one of the three row-based presets. Presets are
 * laid out for the side whose goalkeeper stands at x = -51. Passing flip mirrors every position
 * through the field centre, so the same layout serves the other side. The positions and rotations
 * lists are index-matched, with one entry per outfield piece.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Flickball.DataModel
{
    public class Team
    {
        /// <summary>
        /// Row x coordinates are 19 apart (-33.25, -14.25, 4.75, 23.75), ordered from the
        /// goalkeeper's end forward. COL_a_b is the z of slot a in a row of b pieces, symmetric
        /// about z = 0; for example, a row of three uses 18, 0 and -18.
        /// </summary>
        const float LINE_1 = -33.25f;
        const float LINE_2 = -14.25f;
        const float LINE_3 = 4.75f;
        const float LINE_4 = 23.75f;
        const float COL_1_2 = 14;
        const float COL_2_2 = -14;
        const float COL_1_3 = 18;
        const float COL_2_3 = 0;
        const float COL_3_3 = -18;
        const float COL_1_4 = 21;
        const float COL_2_4 = 8;
        const float COL_3_4 = -8;
        const float COL_4_4 = -21;

        /// <summary>
        /// The goalkeeper is kept apart from the ten outfield entries below.
        /// </summary>
        public Vector3 goalKeeperPosition;
        public Quaternion goalKeeperRotation;
        public List<Vector3> positions = new List<Vector3>();
        public List<Quaternion> rotations = new List<Quaternion>();

        public enum Preset { SideLine, _4321, _3232, _2143 };

        /// <summary>
        /// Integer Random.Range excludes its upper bound, so the draw is 1, 2 or 3 with equal
        /// chance. SideLine is never chosen here, and the default branch is not reached.
        /// </summary>
        public static Team GetRandom(bool flip)
        {
            switch(Random.Range(1,4))
            {
                case 1: return GetPreset(Preset._4321, flip);
                case 2: return GetPreset(Preset._3232, flip);
                case 3: return GetPreset(Preset._2143, flip);
                default: return null;
            }
        }

        /// <summary>
        /// Each case fills rotations first and positions afterwards, adding exactly ten outfield
        /// entries. The closing flip block only mirrors positions, because each case has already
        /// chosen flipped rotations, and its loop relies on those ten entries.
        /// </summary>
        public static Team GetPreset(Preset preset, bool flip)
        {
            Team team = new Team();
            switch (preset) 
            {
                // Lines all eleven pieces up along z = 36 at x = -15, -12 … 15, three apart, with
                // the goalkeeper at the x = -15 end. Rotation is identity or a half turn about y,
                // instead of PlayerPiece's default.
                case Preset.SideLine:
                    team.goalKeeperRotation = (flip ? Quaternion.Euler(0, 180, 0) : Quaternion.Euler(0, 0, 0));

                    for (int i = 0; i < 10; i++)
                    {
                        team.rotations.Add((flip ? Quaternion.Euler(0, 180, 0) : Quaternion.Euler(0, 0, 0)));
                    }

                    team.goalKeeperPosition = new Vector3(-15, 0, 36);
                    team.positions.Add(new Vector3(-12, 0, 36));
                    team.positions.Add(new Vector3(-9, 0, 36));
                    team.positions.Add(new Vector3(-6, 0, 36));
                    team.positions.Add(new Vector3(-3, 0, 36));
                    team.positions.Add(new Vector3(0, 0, 36));
                    team.positions.Add(new Vector3(3, 0, 36));
                    team.positions.Add(new Vector3(6, 0, 36));
                    team.positions.Add(new Vector3(9, 0, 36));
                    team.positions.Add(new Vector3(12, 0, 36));
                    team.positions.Add(new Vector3(15, 0, 36));
                    break;

                // Four pieces on the first row, three on the second, two on the third and one
                // centred on the fourth.
                case Preset._4321:
                    team.goalKeeperRotation = PlayerPiece.GetDefaultRotation(flip);
                    for (int i = 0; i < 10; i++)
                    {
                        team.rotations.Add(PlayerPiece.GetDefaultRotation(flip));
                    }
                    team.goalKeeperPosition = new Vector3(-51, 0, 0);
                    team.positions.Add(new Vector3(LINE_1, 0, COL_1_4));
                    team.positions.Add(new Vector3(LINE_1, 0, COL_2_4));
                    team.positions.Add(new Vector3(LINE_1, 0, COL_3_4));
                    team.positions.Add(new Vector3(LINE_1, 0, COL_4_4));
                    team.positions.Add(new Vector3(LINE_2, 0, COL_1_3));
                    team.positions.Add(new Vector3(LINE_2, 0, COL_2_3));
                    team.positions.Add(new Vector3(LINE_2, 0, COL_3_3));
                    team.positions.Add(new Vector3(LINE_3, 0, COL_1_2));
                    team.positions.Add(new Vector3(LINE_3, 0, COL_2_2));
                    team.positions.Add(new Vector3(LINE_4, 0, COL_2_3));
                    break;

                // Rows of three, two, three and two pieces.
                case Preset._3232:
                    team.goalKeeperRotation = PlayerPiece.GetDefaultRotation(flip);
                    for (int i = 0; i < 10; i++)
                    {
                        team.rotations.Add(PlayerPiece.GetDefaultRotation(flip));
                    }
                    team.goalKeeperPosition = new Vector3(-51, 0, 0);
                    team.positions.Add(new Vector3(LINE_1, 0, COL_1_3));
                    team.positions.Add(new Vector3(LINE_1, 0, COL_2_3));
                    team.positions.Add(new Vector3(LINE_1, 0, COL_3_3));
                    team.positions.Add(new Vector3(LINE_2, 0, COL_1_2));
                    team.positions.Add(new Vector3(LINE_2, 0, COL_2_2));
                    team.positions.Add(new Vector3(LINE_3, 0, COL_1_3));
                    team.positions.Add(new Vector3(LINE_3, 0, COL_2_3));
                    team.positions.Add(new Vector3(LINE_3, 0, COL_3_3));
                    team.positions.Add(new Vector3(LINE_4, 0, COL_1_2));
                    team.positions.Add(new Vector3(LINE_4, 0, COL_2_2));
                    break;

                // Rows of two, one, four and three pieces; the single second-row piece sits at z =
                // 0.
                case Preset._2143:
                    team.goalKeeperRotation = PlayerPiece.GetDefaultRotation(flip);
                    for (int i = 0; i < 10; i++)
                    {
                        team.rotations.Add(PlayerPiece.GetDefaultRotation(flip));
                    }
                    team.goalKeeperPosition = new Vector3(-51, 0, 0);
                    team.positions.Add(new Vector3(LINE_1, 0, COL_1_2));
                    team.positions.Add(new Vector3(LINE_1, 0, COL_2_2));
                    team.positions.Add(new Vector3(LINE_2, 0, COL_2_3));
                    team.positions.Add(new Vector3(LINE_3, 0, COL_1_4));
                    team.positions.Add(new Vector3(LINE_3, 0, COL_2_4));
                    team.positions.Add(new Vector3(LINE_3, 0, COL_3_4));
                    team.positions.Add(new Vector3(LINE_3, 0, COL_4_4));
                    team.positions.Add(new Vector3(LINE_4, 0, COL_1_3));
                    team.positions.Add(new Vector3(LINE_4, 0, COL_2_3));
                    team.positions.Add(new Vector3(LINE_4, 0, COL_3_3));
                    break;
            }
            // Multiplying by -1 negates x and z (y is 0), a point reflection through the origin.
            // For example, (LINE_1, 0, COL_1_4) = (-33.25, 0, 21) becomes (33.25, 0, -21), and the
            // goalkeeper moves from x = -51 to 51.
            if (flip)
            {
                team.goalKeeperPosition = team.goalKeeperPosition*-1;
                for (int i = 0; i < 10; i++)
                {
                    team.positions[i] = team.positions[i] * -1;
                }
            }
            return team;
        }
	
	}

}
