// Replacement for Parabox.CSG: Subtract(lhs, rhs) takes both objects' meshes into world space, splits their
// faces by binary space partitioning trees of each other's faces, and returns lhs's solid less rhs's as a
// mesh in world space.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Parabox.CSG
{
    public static class CSG
    {
        const double Epsilon = 1e-4;

        struct Point
        {
            public double x, y, z;

            public Point(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }

            public static Point operator -(Point a, Point b) => new Point(a.x - b.x, a.y - b.y, a.z - b.z);
            public static Point Lerp(Point a, Point b, double t) => new Point(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
            public static double Dot(Point a, Point b) => a.x * b.x + a.y * b.y + a.z * b.z;
            public static Point Cross(Point a, Point b) => new Point(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        /// <summary>A convex face; its points turn so that its normal points out of the solid.</summary>
        class Face
        {
            public List<Point> points;
            public Point normal;
            public double offset;

            public Face(List<Point> points, Point normal, double offset) { this.points = points; this.normal = normal; this.offset = offset; }

            public double Side(Point p) => Point.Dot(normal, p) - offset;

            public Face Flipped()
            {
                var reversed = new List<Point>(points);
                reversed.Reverse();
                return new Face(reversed, new Point(-normal.x, -normal.y, -normal.z), -offset);
            }
        }

        /// <summary>A node of a solid tree: behind a plane with no back child is inside, in front with no front child outside.</summary>
        class Node
        {
            Face plane;
            Node front, back;

            public static Node Build(List<Face> faces)
            {
                if (faces.Count == 0) return null;
                Node node = new Node { plane = faces[0] };
                var front = new List<Face>();
                var back = new List<Face>();
                foreach (Face f in faces) Split(node.plane, f, front, back, out _);
                node.front = Build(front);
                node.back = Build(back);
                return node;
            }

            /// <summary>Adds to kept the parts of face inside (or outside) the solid; a part lying on one of its
            /// faces counts as inside where onSameInside or onOppositeInside says so for its direction.</summary>
            public static void Clip(Node node, Face face, bool keepInside, bool onSameInside, bool onOppositeInside, List<Face> kept)
            {
                if (node == null)
                {
                    if (!keepInside) kept.Add(face);
                    return;
                }
                var front = new List<Face>();
                var back = new List<Face>();
                Split(node.plane, face, front, back, out Face on);
                if (on != null)
                {
                    bool same = Point.Dot(on.normal, node.plane.normal) > 0;
                    ((same ? onSameInside : onOppositeInside) ? back : front).Add(on);
                }
                foreach (Face f in front)
                    if (node.front != null) Clip(node.front, f, keepInside, onSameInside, onOppositeInside, kept);
                    else if (!keepInside) kept.Add(f);
                foreach (Face f in back)
                    if (node.back != null) Clip(node.back, f, keepInside, onSameInside, onOppositeInside, kept);
                    else if (keepInside) kept.Add(f);
            }
        }

        /// <summary>Cuts face by plane into the part in front and the part behind; a face on the plane comes back as on.</summary>
        static void Split(Face plane, Face face, List<Face> front, List<Face> back, out Face on)
        {
            on = null;
            double[] sides = face.points.ConvertAll(plane.Side).ToArray();
            bool anyFront = Array.Exists(sides, s => s > Epsilon), anyBack = Array.Exists(sides, s => s < -Epsilon);
            if (!anyFront && !anyBack) on = face;
            else if (!anyBack) front.Add(face);
            else if (!anyFront) back.Add(face);
            else
            {
                var f = new List<Point>();
                var b = new List<Point>();
                for (int i = 0; i < sides.Length; i++)
                {
                    int j = (i + 1) % sides.Length;
                    Point p = face.points[i];
                    if (sides[i] >= -Epsilon) f.Add(p);
                    if (sides[i] <= Epsilon) b.Add(p);
                    if (sides[i] > Epsilon && sides[j] < -Epsilon || sides[i] < -Epsilon && sides[j] > Epsilon)
                    {
                        Point cut = Point.Lerp(p, face.points[j], sides[i] / (sides[i] - sides[j]));
                        f.Add(cut);
                        b.Add(cut);
                    }
                }
                if (f.Count >= 3) front.Add(new Face(f, face.normal, face.offset));
                if (b.Count >= 3) back.Add(new Face(b, face.normal, face.offset));
            }
        }

        static List<Face> Faces(GameObject go)
        {
            var faces = new List<Face>();
            Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
            Point World(int i)
            {
                Vector3 v = go.transform.TransformPoint(mesh.vertices[i]);
                return new Point(v.x, v.y, v.z);
            }
            for (int i = 0; i + 2 < mesh.triangles.Length; i += 3)
            {
                var points = new List<Point> { World(mesh.triangles[i]), World(mesh.triangles[i + 1]), World(mesh.triangles[i + 2]) };
                Point n = Point.Cross(points[1] - points[0], points[2] - points[0]);
                double length = Math.Sqrt(Point.Dot(n, n));
                if (length < Epsilon * Epsilon) continue;
                n = new Point(n.x / length, n.y / length, n.z / length);
                faces.Add(new Face(points, n, Point.Dot(n, points[0])));
            }
            return faces;
        }

        /// <summary>lhs's solid less rhs's, in world space.</summary>
        public static Mesh Subtract(GameObject lhs, GameObject rhs)
        {
            List<Face> a = Faces(lhs), b = Faces(rhs);
            Node treeA = Node.Build(a), treeB = Node.Build(b);
            var result = new List<Face>();
            // lhs's faces outside rhs; where one lies on a face of rhs turned the same way, rhs takes it.
            foreach (Face f in a) Node.Clip(treeB, f, false, true, false, result);
            // rhs's faces inside lhs, turned to face out of what is left.
            var inside = new List<Face>();
            foreach (Face f in b) Node.Clip(treeA, f, true, false, false, inside);
            result.AddRange(inside.ConvertAll(f => f.Flipped()));

            var vertices = new List<Vector3>();
            var triangles = new List<int>();
            foreach (Face f in result)
            {
                int first = vertices.Count;
                foreach (Point p in f.points) vertices.Add(new Vector3((float)p.x, (float)p.y, (float)p.z));
                for (int i = 1; i + 1 < f.points.Count; i++) triangles.AddRange(new[] { first, first + i, first + i + 1 });
            }
            return new Mesh { vertices = vertices.ToArray(), triangles = triangles.ToArray() };
        }
    }
}
