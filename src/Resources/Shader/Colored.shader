// Placeholder for the colour shader that restores an element's atlas (ChapterManager loads it by
// name); the engine stand-in draws nothing, so the shader has no passes.
Shader "Hidden/Colored" { }
