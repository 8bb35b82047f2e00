namespace UnityEngine
{
    public static class BoxColliderEX
    {
        /// <summary>
        /// The 8 world corners of the box: 0-1-2-3 the bottom face loop and 4-5-6-7 the top face loop, corner i+4
        /// above corner i.
        /// </summary>
        public static Vector3[] GetBoxColliderVertexPositions(this BoxCollider boxCollider)
        {
            var e = boxCollider.size / 2;
            var c = boxCollider.center;
            var local = new Vector3[]
            {
                c + new Vector3(-e.x, -e.y, -e.z),
                c + new Vector3(e.x, -e.y, -e.z),
                c + new Vector3(e.x, -e.y, e.z),
                c + new Vector3(-e.x, -e.y, e.z),
                c + new Vector3(-e.x, e.y, -e.z),
                c + new Vector3(e.x, e.y, -e.z),
                c + new Vector3(e.x, e.y, e.z),
                c + new Vector3(-e.x, e.y, e.z),
            };
            var trans = boxCollider.transform;
            var result = new Vector3[8];
            for (int i = 0; i < 8; i++)
            {
                result[i] = trans.TransformPoint(local[i]);
            }
            return result;
        }
    }
}
