/*
 * Creates, for each background id, an optional inactive motion object from the prefab whose Info
 * lists the back sprite's name, and keeps it as a child of this object. Change slots the shared
 * _target under the chosen motion, so the motion's transform carries the target. Clear undoes that
 * parenting, and Destroy clears and then destroys every created motion.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    public class ScenarioBackgroundMotion : MonoBehaviour
    {
        private Dictionary<string, Transform> _motions = new Dictionary<string, Transform>();

        [SerializeField]
        private Info[] _infos;
        [SerializeField]
        private Transform _target;

        private Transform _currentMotion;

        public void Init( Dictionary<string, Wizard.ScenarioData.BgData> bgDataList )
        {
            CreateMotions( bgDataList );
        }

        public void Destroy()
        {
            Clear();
            DestroyMotions();
        }

        private void CreateMotions( Dictionary<string, Wizard.ScenarioData.BgData> bgDataList )
        {
            foreach( var bg in bgDataList )
            {
                var backSprite = bg.Value.BackSprite;
                if( backSprite != null )
                {
                    GameObject motionPrefab = FindMotionPrefab( backSprite.name );
                    if( motionPrefab != null )
                    {
                        Transform newMotion = NGUITools.AddChild( gameObject, motionPrefab ).transform;
                        newMotion.gameObject.SetActive( false );
                        // Add throws ArgumentException on a repeated key, so Init must not run
                        // again before Destroy empties the map.
                        _motions.Add( bg.Key, newMotion );
                        continue;
                    }
                }
                // Ids with no back sprite or no matching prefab still get a null entry, so Change
                // finds every table id and shows no motion for these.
                _motions.Add( bg.Key, null );
            }
        }

        private GameObject FindMotionPrefab( string bgName )
        {
            foreach( var info in _infos )
            {
                // The first Info that lists the name wins.
                if( info.BgNames.Contains( bgName ) )
                {
                    return info.MotionPrefab;
                }
            }
            return null;
        }

        private void DestroyMotions()
        {
            foreach( var motion in _motions.Values.Where( x => x != null ) )
            {
                Destroy( motion.gameObject );
            }
            _motions.Clear();
        }

        public void Change( string bgId )
        {
            // Returning any previous motion first keeps motions from nesting inside one another.
            Clear();

            _currentMotion = _motions[bgId];
            if( _currentMotion != null )
            {
                // Order matters: the motion takes _target's old parent before _target moves under
                // it, which inserts the motion between them. Zeroing localPosition then puts
                // _target at the motion's origin.
                _currentMotion.parent = _target.parent;
                _target.parent = _currentMotion;
                _target.localPosition = Vector3.zero;
                _currentMotion.gameObject.SetActive( true );
            }
        }

        public void Clear()
        {
            if( _currentMotion != null )
            {
                _target.parent = _currentMotion.parent;
                _currentMotion.parent = transform;
                _target.localPosition = Vector3.zero;
                _currentMotion.gameObject.SetActive( false );
                _currentMotion = null;
            }
        }

        [Serializable]
        private class Info
        {
            public GameObject MotionPrefab;
            public string[] BgNames;
        }
    }
}
