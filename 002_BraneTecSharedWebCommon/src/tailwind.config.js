// Tailwind CSS 3 for the library's components, whose classes all carry the ac- prefix.
module.exports = {
  prefix: 'ac-',
  content: {
    relative: true,
    files: ['./Components/**/*.{razor,cs}', './Layouts/**/*.cs'],
  },
  theme: {
    extend: {
      colors: {
        branetec: { DEFAULT: '#0f3b2e', highlight: '#16704a', accent: '#cde9d7', hover: '#e2f2e8' },
        items: '#eef1ef',
        foreground: '#ffffff',
        navigation: '#f7faf8',
        inverted: '#ffffff',
        danger: '#b42318',
      },
      // "body" is both the page's text and its background.
      textColor: { body: '#1f2a25' },
      backgroundColor: { body: '#f2f5f3' },
    },
  },
};
