/*
 * Tutorial game event. Converting it gives a Google event built from "Tutorial", the stored action
 * and label, and 0. Any other tracking type gives null, and ConvertToMany always returns null.
 */
using System.Collections.Generic;


namespace LanvoRix.Tracking
{
	public class Tutorial : IGameEvent
	{
        private string _action;
        private string _label;

        public Tutorial(string action, string label) {
            _action = action;
            _label = label;
        }

        public ITrackingEvent Convert(ITrackingEvent type) {
            if (type is GoogleEvent) {
                return new GoogleEvent("Tutorial", _action, _label, 0);
            }

            return null;
        }

        public List<ITrackingEvent> ConvertToMany(ITrackingEvent type) {
            return null;
        }
    }
}
