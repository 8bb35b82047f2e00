/*
 * Reassigns each skinned-mesh material's shader to the shader Shader.Find returns for the same
 * name. It does this for one object, for a whole hierarchy including its root, or for every active
 * Transform's object in the loaded scenes.
 */
using System;
using UnityEngine;
namespace UnityEngine
{
    public static class ShaderEX
    {
        public static void FixShaderLocal(GameObject obj)
        {
            try
            {
                // An object without a SkinnedMeshRenderer leaves smRender null. The exception that
                // follows is caught and ignored, so such objects are skipped.
                var smRender = obj.GetComponent<SkinnedMeshRenderer>();
                if (smRender.materials != null)
                {
                    foreach (var item in smRender.materials)
                    {
                        item.shader = Shader.Find(item.shader.name);
                    }
                }
            }
            catch (Exception)
            {
            }


        }

        public static void FixShaderLocalAll(GameObject obj)
        {
            obj.ForEach(item => {
                FixShaderLocal(item);
            });
        }

        public static void FixAllShader()
        {
            var trans = Transform.FindObjectsOfType<Transform>();
            foreach (var item in trans)
            {
                FixShaderLocal(item.gameObject);
            }
        }
    }
}
