/*
 * Fills the template's parent with color swatches, one run of blocks per color group, each block
 * sampled from its group's gradient. Blocks get consecutive indices across all groups. They are
 * kept in a list so that a rebuild can destroy them first. Build runs on Start unless it was
 * already called with a group array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ColorBlocksBuilder : MonoBehaviour {

    [SerializeField]
    private ColorBlockUI _template;
    [SerializeField]
    private ColorGroup[] _colors;

    private bool _manualBuild = false;

    private int _currentBlockAmount = 0;

    private List< ColorBlockUI > _builtBlocks = new List< ColorBlockUI >();
    public List< ColorBlockUI > ColorBlocks {
        get { return _builtBlocks; }
    }

    void Start () {
        if ( !_manualBuild ) {
            Build();
        }
        
    }

    private void Build () {
        Clear();
        
        var parent = _template.transform.parent;

        // The template is active while cloning so the copies start active, and it is hidden again
        // afterwards so that only the clones show.
        _template.gameObject.SetActive( true );
        int colorBlockIndex = 0;
        for (int i = 0; i < _colors.Length; i++) {
            var group = _colors[i];
            for (int j = 0; j < group.Blocks; j++) {
                var block = Instantiate(_template, parent);
                // The sample point is j divided by the block count, so the gradient's end is never
                // reached: with 4 blocks the points are 0, 0.25, 0.5 and 0.75.
                float amount = (float)j / (float)group.Blocks;
                block.Color = group.ColorsRange.Evaluate( amount );
                block.ColorIndex = colorBlockIndex;
                _builtBlocks.Add( block );
                colorBlockIndex++;
            }
        }
        _template.gameObject.SetActive( false );
    }

    public void Build (ColorGroup[] colors) {
        Clear();
        _manualBuild = true;
        _colors = colors;
        Build();
    }



    private void Clear () {
        for (int i = 0; i < _builtBlocks.Count; i++) {
            Destroy( _builtBlocks[i].gameObject);
        }
        _builtBlocks.Clear();
    }

    [System.Serializable]
    public class ColorGroup {
        [SerializeField]
        private Gradient _colorsRange;
        public Gradient ColorsRange {
            get { return _colorsRange; }
        }

        [SerializeField]
        private int _blocks;
        public int Blocks {
            get { return _blocks; }
        }

    }

}
