/*
 * Per-frame recording of one shot for replay: the ball's positions and rotations, and for each
 * side a separate position track and rotation track per piece.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Flickball.DataModel
{
    public class Shot
    {
        public List<Vector3> positions = new List<Vector3>();
        public List<Quaternion> rotations = new List<Quaternion>();
        public List<List<Vector3>> player1Positions = new List<List<Vector3>>();
        public List<List<Quaternion>> player1Rotations = new List<List<Quaternion>>();
        public List<List<Vector3>> player2Positions = new List<List<Vector3>>();
        public List<List<Quaternion>> player2Rotations = new List<List<Quaternion>>();

        /// <summary>
        /// Creates eleven empty tracks per side, so frames can be appended by piece index 0 to 10
        /// without further setup.
        /// </summary>
        public Shot()
        {
            for (int i = 0; i < 11; i++)
            {
                player1Positions.Add(new List<Vector3>());
                player1Rotations.Add(new List<Quaternion>());
                player2Positions.Add(new List<Vector3>());
                player2Rotations.Add(new List<Quaternion>());
            }
        }
    }
}
