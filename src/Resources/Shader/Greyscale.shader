// Placeholder for the greyscale shader of the element overlay (ChapterManager loads it by name);
// the engine stand-in draws nothing, so the shader has no passes.
Shader "Hidden/Greyscale" { }
