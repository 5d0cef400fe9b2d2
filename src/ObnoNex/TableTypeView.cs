/*
 * Sets the main textures of this renderer's two materials from the table type in Game.Instance
 * when the component is enabled. Material 0 takes its texture from tableTexturesFirst and material
 * 1 from tableTexturesSecond, using the same index: TableOne is 0 through TableSeven is 6. It runs
 * only in OnEnable, so a table change while enabled shows only after the component is disabled and
 * enabled again.
 */
using UnityEngine;

namespace ObnoNex
{
    /// <summary>
    /// Unity adds a MeshRenderer if one is missing.
    /// </summary>
    [RequireComponent(typeof(MeshRenderer))]
    public class TableTypeView : MonoBehaviour
    {
        /// <summary>
        /// Both arrays are indexed by table type, with entry i of each array used together for the
        /// same table.
        /// </summary>
        public Texture[] tableTexturesFirst;
        public Texture[] tableTexturesSecond;
        private Game.TableType _tableType;
        private MeshRenderer _meshRenderer;

        /// <summary>
        /// Awake runs before the first OnEnable, so _meshRenderer is set before it is read there.
        /// </summary>
        private void Awake()
        {
            _meshRenderer = GetComponent<MeshRenderer>();
        }

        private void OnEnable()
        {
            _tableType = Game.Instance.GetTableType();

            // The mesh must have exactly two materials, one per texture array. Reading materials
            // gives this renderer its own material instances, so the shared materials stay
            // unchanged.
            if (null == _meshRenderer ||
                _meshRenderer.materials == null ||
                _meshRenderer.materials.Length != 2)
                return;

            // This check only confirms that one entry exists. Later cases read higher indices; for
            // example, TableFive reads index 4 and so needs five entries in each array.
            if (tableTexturesFirst == null ||
                tableTexturesFirst.Length < 1 ||
                tableTexturesSecond == null ||
                tableTexturesSecond.Length < 1)
                return;

            // A table type with no case leaves both textures as they are.
            switch (_tableType)
            {
                case Game.TableType.TableOne:
                    // Textures are assigned only when they differ; the same pattern repeats for
                    // each table type.
                    if (_meshRenderer.materials[0].mainTexture != tableTexturesFirst[0])
                    {
                        _meshRenderer.materials[0].mainTexture = tableTexturesFirst[0];
                    }

                    if (_meshRenderer.materials[1].mainTexture != tableTexturesSecond[0])
                    {
                        _meshRenderer.materials[1].mainTexture = tableTexturesSecond[0];
                    }

                    break;

                case Game.TableType.TableTwo:
                    if (_meshRenderer.materials[0].mainTexture != tableTexturesFirst[1])
                    {
                        _meshRenderer.materials[0].mainTexture = tableTexturesFirst[1];
                    }
                    if (_meshRenderer.materials[1].mainTexture != tableTexturesSecond[1])
                    {
                        _meshRenderer.materials[1].mainTexture = tableTexturesSecond[1];
                    }
                    break;

                case Game.TableType.TableThree:
                    if (_meshRenderer.materials[0].mainTexture != tableTexturesFirst[2])
                    {
                        _meshRenderer.materials[0].mainTexture = tableTexturesFirst[2];
                    }
                    if (_meshRenderer.materials[1].mainTexture != tableTexturesSecond[2])
                    {
                        _meshRenderer.materials[1].mainTexture = tableTexturesSecond[2];
                    }
                    break;

                case Game.TableType.TableFour:
                    if (_meshRenderer.materials[0].mainTexture != tableTexturesFirst[3])
                    {
                        _meshRenderer.materials[0].mainTexture = tableTexturesFirst[3];
                    }
                    if (_meshRenderer.materials[1].mainTexture != tableTexturesSecond[3])
                    {
                        _meshRenderer.materials[1].mainTexture = tableTexturesSecond[3];
                    }
                    break;

                case Game.TableType.TableFive:
                    if (_meshRenderer.materials[0].mainTexture != tableTexturesFirst[4])
                    {
                        _meshRenderer.materials[0].mainTexture = tableTexturesFirst[4];
                    }
                    if (_meshRenderer.materials[1].mainTexture != tableTexturesSecond[4])
                    {
                        _meshRenderer.materials[1].mainTexture = tableTexturesSecond[4];
                    }
                    break;

                case Game.TableType.TableSix:
                    if (_meshRenderer.materials[0].mainTexture != tableTexturesFirst[5])
                    {
                        _meshRenderer.materials[0].mainTexture = tableTexturesFirst[5];
                    }
                    if (_meshRenderer.materials[1].mainTexture != tableTexturesSecond[5])
                    {
                        _meshRenderer.materials[1].mainTexture = tableTexturesSecond[5];
                    }
                    break;

                case Game.TableType.TableSeven:
                    if (_meshRenderer.materials[0].mainTexture != tableTexturesFirst[6])
                    {
                        _meshRenderer.materials[0].mainTexture = tableTexturesFirst[6];
                    }
                    if (_meshRenderer.materials[1].mainTexture != tableTexturesSecond[6])
                    {
                        _meshRenderer.materials[1].mainTexture = tableTexturesSecond[6];
                    }
                    break;
            }
        }
    }
}
