/*
 * Spawns mission icons for vehicles under the current city island's 3D UI. An inspector-filled
 * list maps speech balloon types to sprites. ShowMission creates an icon from the prefab, parents
 * it, and shows it with the mission type's sprite, the vehicle's transform, the mission duration
 * and the mission.
 */
using System;
using System.Collections.Generic;
using IXBERO.Core;
using UnityEngine;
using PELNEZA;

public sealed class IconManager : SingletonMonobehaviour<IconManager> {
    [Serializable]
    public class SpeechIcon {
        [SerializeField]
        private PELNEZAEnums.SpeechBalloonType _type;
        [SerializeField]
        private Sprite _sprite;

        public PELNEZAEnums.SpeechBalloonType Type {
            get { return _type; }
        }

        public Sprite Sprite {
            get { return _sprite; }
        }
    }

    [SerializeField]
    private Icon _missionPrefab;
    [SerializeField]
    private List<SpeechIcon> _speeches;

    public void ShowMission(PELNEZAFeedbackManager.VehicleWithMission mission) {
        Icon icon = GameObject.Instantiate<Icon>(_missionPrefab);
        icon.transform.parent = CityIsland.Current.UI3D;
        icon.Show(GetSprite(mission.Mission.MissionType), mission.Vehicle.transform, mission.EndTime - mission.StartTime, mission);
    }

    private Sprite GetSprite(PELNEZAEnums.SpeechBalloonType speechBalloonType) {
        // Find returns the first matching entry, so later duplicates are ignored; a type with no
        // entry gives a null sprite.
        SpeechIcon icon = _speeches.Find(p => p.Type == speechBalloonType);
        if (icon == null) {
            return null;
        }

        return icon.Sprite;
    }
}
