// Stand-in for the instruction generation of Itinero (Itinero.Navigation): turns a route into
// instructions: a start, a turn wherever the route changes road at a junction with a bend of more
// than 20° or onto a road of another name, and a stop. Texts are built from the words of the
// language reference.
using System;
using System.Collections.Generic;
using System.Linq;
using Itinero.LocalGeo;
using Itinero.Navigation.Language;

namespace Itinero.Navigation.Instructions
{
    public static class InstructionGenerator
    {
        public static IList<Instruction> GenerateInstructions(this Route route, RouterDb db, ILanguageReference language)
        {
            var result = new List<Instruction>();
            if (route.Shape == null || route.Shape.Length == 0)
                return result;
            result.Add(new Instruction { Type = "start", Shape = 0, Text = On(language, language["Start"], Name(route, 1)) });
            foreach (var (shape, vertex) in route.Junctions)
            {
                if (shape <= 0 || shape >= route.Shape.Length - 1)
                    continue;
                var before = Name(route, shape);
                var after = Name(route, shape + 1);
                var direction = Direction(route, shape);
                bool junction = db.EdgesAt(vertex).Count > 2;
                if ((junction && direction != "straighton") || before != after)
                    result.Add(new Instruction { Type = "turn", Shape = shape, Text = On(language, language["Go"] + " " + language[direction], after) });
            }
            result.Add(new Instruction { Type = "stop", Shape = route.Shape.Length - 1, Text = language["Arrived at destination"] });
            return result;
        }

        private static string On(ILanguageReference language, string text, string name)
        {
            return string.IsNullOrEmpty(name) ? text : text + " " + language["on"] + " " + name;
        }

        /// <summary>Name of the road that ends at the shape point.</summary>
        private static string Name(Route route, int shape)
        {
            var meta = route.ShapeMeta[Math.Min(shape, route.ShapeMeta.Length - 1)];
            return meta.Attributes.FirstOrDefault(a => a.Key == "name").Value ?? string.Empty;
        }

        private static string Direction(Route route, int shape)
        {
            var at = route.Shape[shape];
            var angle = Coordinate.Bearing(at, route.Shape[shape + 1]) - Coordinate.Bearing(route.Shape[shape - 1], at);
            angle = (angle + 540) % 360 - 180; // -180..180, positive to the right
            var abs = Math.Abs(angle);
            var side = angle > 0 ? "right" : "left";
            if (abs < 20)
                return "straighton";
            if (abs < 60)
                return "slightly" + side;
            if (abs < 120)
                return side;
            return "sharp" + side;
        }
    }
}
