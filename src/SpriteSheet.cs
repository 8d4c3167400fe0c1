/*
 * Plays a sprite-sheet animation by moving the texture offsets of the main, normal and
 * illumination maps across grids of cells. Start scales each map to one cell. Update derives a
 * frame index from level time and _Fps, and on each change it advances every map by one cell. With
 * _Skip set, each full pass over the main grid is followed by a hold on the current cell for
 * _SkipFps index changes.
 */
using System;
using UnityEngine;

public class SpriteSheet : MonoBehaviour {

    float iUvX;
    /// <summary>
    /// Row counters start at 1 because the row offset is 1 minus row times cell height, so the
    /// first row shown is the top one.
    /// </summary>
    float iUvY = 1;
    float iNormalX;
    float iNormalY = 1;
    float iIlluminX;
    float iIlluminY = 1;
        
    public int _uvTieX = 1;
    public int _uvTieY = 1;    
    public int _NormalTieX = 1;
    public int _NormalTieY = 1;    
    public int _IlluminTieX = 1;
    public int _IlluminTieY = 1;    
    public int _Fps = 10;
    public int _NormalFps = 10;

    int Index;
    int _LastIndex = -1;
    int _UVCout;
    int _SkipCount;
    int _LastSkipIndex = -1;
    int _MaxUVSize;    
    public int _SkipFps = 5;
    public bool _Skip;
    bool _Skiping;

    Vector2 _UvSize;
    Vector2 _NormalSize;
    Vector2 _IlluminSize;

    Renderer _MyRenderer;

    void  Start ()
    {
        _UvSize = new Vector2(1.0f/_uvTieX, 1.0f/_uvTieY);
        _NormalSize = new Vector2(1.0f / _NormalTieX, 1.0f / _NormalTieY);
        _IlluminSize = new Vector2(1.0f / _IlluminTieX, 1.0f / _IlluminTieY);

        _MaxUVSize = _uvTieX * _uvTieY;

        _MyRenderer = GetComponent<Renderer>();
        if (_MyRenderer == null) {
            enabled = false;
            return;
        }

        _MyRenderer.material.SetTextureScale("_MainTex", _UvSize);

        if(_NormalSize != Vector2.one)
            _MyRenderer.material.SetTextureScale("_BumpMap", _NormalSize);

        if(_IlluminSize != Vector2.one)
            _MyRenderer.material.SetTextureScale("_Illum", _IlluminSize);
    }
    
    void  Update ()
    {
        if(_Skiping) {
            // While holding, the index only counts ticks and no offset is set, so the last cell
            // stays on screen.
            int skipIndex =  (int)(Time.timeSinceLevelLoad * _Fps) % (_uvTieX * _uvTieY);
            if(skipIndex != _LastSkipIndex)
            {
                _LastSkipIndex = skipIndex;
                _SkipCount++;
            
                if (_SkipCount % _SkipFps == 0 && _Skiping) 
                    _Skiping = false;
            
            }

        } else {
            Index =  (int)(Time.timeSinceLevelLoad * _Fps) % (_uvTieX * _uvTieY);
            // Cells advance by one per change of Index, not by its value, so an index that jumps
            // by two still moves just one cell.
            if(Index != _LastIndex) {
                //Texture
                var uvOffsetTex = new Vector2(iUvX * _UvSize.x, 1f - _UvSize.y * iUvY);

                iUvX++;
                // After the last column the row counter moves on, and after the last row it wraps
                // to 0, which gives offset y 1.
                if (iUvX / _uvTieX == 1f) {
                    if(_uvTieY != 1)
                        iUvY++;

                    iUvX = 0f;
                    if (iUvY / _uvTieY == 1f)
                        iUvY = 0f;

                }
                _MyRenderer.material.SetTextureOffset("_MainTex", uvOffsetTex);

                //NormalMap
                var uvOffsetNm = new Vector2(iNormalX * _NormalSize.x, 1f - _NormalSize.y * iNormalY);

                iNormalX++;
                if (iNormalX / _NormalTieX == 1f) {
                    if(_NormalTieY != 1)
                        iNormalY++;

                    iNormalX = 0f;
                    if (iNormalY / _NormalTieY == 1f)
                        iNormalY = 0f;
                }
                if(_NormalSize != Vector2.one)
                    _MyRenderer.material.SetTextureOffset("_BumpMap", uvOffsetNm);

                //IlluminMap
                var uvOffsetIn = new Vector2(iIlluminX * _IlluminSize.x, 1f - _IlluminSize.y * iIlluminY);

                iIlluminX++;
                if (iIlluminX / _IlluminTieX == 1f) {
                    if(_IlluminTieY != 1)
                        iIlluminY++;

                    iIlluminX = 0f;
                    if (iIlluminY / _IlluminTieY == 1f)
                        iIlluminY = 0f;
                }
                if(_IlluminSize != Vector2.one)
                    _MyRenderer.material.SetTextureOffset("_Illum", uvOffsetIn);

                _UVCout++;
                _LastIndex = Index;

                // A 4 by 2 grid at 10 fps with _SkipFps 5 shows 8 cells, then holds for about half
                // a second.
                if (_UVCout % _MaxUVSize == 0 && _Skip)
                    _Skiping = true;
            }                
        }
    }
}
